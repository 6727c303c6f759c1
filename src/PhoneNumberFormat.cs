using System.Text;

/// <summary>
/// Phone numbers as the OTP screens show them: the first four digits, then groups of three, for
/// example "0912345678" gives "0912 345 678". Spaces in the input are dropped first.
/// </summary>
public static class PhoneNumberFormat
{
    public static string ConvertPhoneNumberToString(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return input;
        }

        string digits = input.Replace(" ", "");
        StringBuilder output = new StringBuilder();
        for (int i = 0; i < digits.Length; i++)
        {
            if (i >= 4 && (i - 4) % 3 == 0)
            {
                output.Append(' ');
            }
            output.Append(digits[i]);
        }
        return output.ToString();
    }
}
