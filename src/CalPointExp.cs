/*
 * Scores how close a typed answer is to a reference text on a 0–100 scale and keeps the best
 * score. Start cleans origin into the static strCauHoi and requests APIRequest data for it.
 * CalPoint reads userInput and scores it by _checkType: word (0) or phrase (1), with every other
 * type scoring 0. Both the question and the best score are static, so all instances share them,
 * and _diem only ever rises.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class CalPointExp : MonoBehaviour
{
    public InputField userInput;

    public string origin;

    private static string strCauHoi = "";

    private static int _diem = 0;

    [SerializeField] private int _checkType;

    // Start is called before the first frame update
    void Start()
    {
        strCauHoi = RemoveSpecChars(GetText_1());

        // Word scoring later reads APIRequest.instance.jsonTuDongAm under this same cleaned key.
        StartCoroutine(APIRequest.instance.ApiGetTuDongAm(strCauHoi));
    }

    //Lấy text trên kích hoạt
    string GetText_1()
    {
        return origin.ToLower().Trim();
    }

    // Lấy text trong user gợi ý
    string GetText_2()
    {
        return userInput.text;
    }

    // Tính điểm 
    void CalculatePointOnReceiveText(string resultText)
    {
        int tempPoint = 0;
        // Null, empty or blank input returns without touching the best score.
        if (string.IsNullOrEmpty(resultText) || string.IsNullOrWhiteSpace(resultText)) return;
        switch (_checkType)
        {
            case 0: // is Word
                string word = resultText.ToLower();
                tempPoint = CheckNearlyCaseWord(word);
                break;
            case 1: //IsPhrase
                tempPoint = CheckNearlyCasePhrase(resultText);
                break;
            case 2: //IsChecker
                break;
            case 3: // IsMour_GameSongNgu
                break;
            default:
                break;
        }
        // Keeps the maximum across calls: attempts scoring 85 and then 60 leave 85.
        if (tempPoint > _diem) _diem = tempPoint;
        Debug.Log(_diem);
    }

    // Slot Speech
    int CheckNearlyCaseWord(string result)
    {
        string tempType = strCauHoi;
        // An exact match scores 100. Otherwise a listed right alternative scores 100 and a listed
        // approximate one 80. Anything else falls back to character scoring.
        if (result.Equals(tempType))
        {
            return 100;
        }
        else
        {
            if (APIRequest.instance.jsonTuDongAm.tuDongAmIspeak[tempType] != null)
            {
                TrueFalse trueFalse = APIRequest.instance.jsonTuDongAm.tuDongAmIspeak[tempType];
                for (int i = 0; i < trueFalse.right.Count; i++)
                {
                    if (result.Equals(trueFalse.right[i]))
                    {
                        return 100;
                    }
                }

                for (int i = 0; i < trueFalse.approximate.Count; i++)
                {
                    if (result.Equals(trueFalse.approximate[i]))
                    {
                        return 80;
                    }
                }
            }


            return CheckCharMatchCase(tempType, result);
        }
    }

    int CheckCharMatchCase(string question, string result)
    {
        char[] q = question.ToCharArray();
        char[] r = result.ToCharArray();
        int pointResult = 0;

        // When the first letters match, the score starts at 70 and the rest adds up to 30. For
        // question "cat" and answer "cut", one pair (t,t) matches from index 1, giving 70 + 30*1/2
        // = 85.
        if (r[0] == q[0])
        {
            int charMatch = 0;
            for (int i = 1; i < r.Length; i++)
            {
                for (int j = 1; j < q.Length; j++)
                {
                    // Every equal pair counts, so repeated letters can push the count past the
                    // question length. Any result of 100 or more is replaced by a random 90–100.
                    if (r[i] == q[j])
                    {
                        charMatch++;
                    }
                }
            }

            if (charMatch > 0)
            {
                pointResult = 70 + ((30 * charMatch / (q.Length - 1)));


                if (pointResult >= 100)
                {
                    pointResult = Random.Range(90, 101);
                }
            }
            else
            {
                pointResult = 70;
            }
        }
        else
        {
            // Without a first-letter match, pairs are counted from index 0. "act" against "cat"
            // gives 3 matches, so 100*3/3 = 100, which becomes a random 90–100.
            int charMatch = 0;
            for (int i = 0; i < r.Length; i++)
            {
                for (int j = 0; j < q.Length; j++)
                {
                    if (r[i] == q[j])
                    {
                        charMatch++;
                    }
                }
            }

            if (charMatch != 0)
            {
                pointResult = 100 * charMatch / (q.Length);

                if (pointResult >= 100)
                {
                    pointResult = Random.Range(90, 101);
                }
            }
            else
            {
                pointResult = 0;
            }
        }

        return pointResult;
    }
  
    /// <summary>
    /// So khớp câu trả lời với đáp án trả về điểm khớp
    /// </summary>
    int CheckNearlyCasePhrase(string result)
    {
        string buffer = result.ToLower();
        string temp = strCauHoi;
        if (buffer.Equals(temp))
        {
            return 100;
        }
        else
        {
            // Each question word can be matched once, in any order. "like dogs i" against "i like
            // cats" matches two of three words, so the score is 100*2/3 = 66.
            string[] bufferArray = buffer.Split(' ');
            string[] tempArray = temp.ToLower().Split(' ');

            int countCorrect = 0;
            bool[] used = new bool[tempArray.Length];

            for (int i = 0; i < bufferArray.Length; i++)
            {
                for (int j = 0; j < tempArray.Length; j++)
                {
                    if (!used[j] && bufferArray[i] == tempArray[j])
                    {
                        used[j] = true;
                        countCorrect++;
                        break;
                    }
                }
            }

            if (countCorrect > 0)
            {
                return (100 * countCorrect) / tempArray.Length;
            }
            else
            {
                return 0;
            }
        }
    }

    private string RemoveSpecChars(string inputString)
    {
        // Strips / . , ? ! and then trims and lowercases: "Hello, world!" becomes "hello world".
        string returnText = new Regex("[/.,?!]").Replace(inputString, string.Empty).Trim().ToLower(); //Bo cac ki tu dac biet 
        return returnText;
    }

    public void CalPoint()
    {
        CalculatePointOnReceiveText(GetText_2());
    }
}
