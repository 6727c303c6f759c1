using System;

/// <summary>
/// Reads 16-bit PCM WAV bytes (as NAudioPlayer writes them) into float samples from -1 to 1.
/// LeftChannel holds the first channel only; SampleCount is the number of samples per channel.
/// </summary>
public class WAV
{
    public float[] LeftChannel { get; private set; }
    public int ChannelCount { get; private set; }
    public int SampleCount { get; private set; }
    public int Frequency { get; private set; }

    public WAV(byte[] wav)
    {
        // The chunks after the 12-byte RIFF header are walked by id: "fmt " gives the channel
        // count and frequency, "data" the samples.
        int pos = 12;
        int dataStart = -1;
        int dataSize = 0;
        while (pos + 8 <= wav.Length)
        {
            string chunkId = System.Text.Encoding.ASCII.GetString(wav, pos, 4);
            int chunkSize = BitConverter.ToInt32(wav, pos + 4);
            if (chunkId == "fmt ")
            {
                ChannelCount = BitConverter.ToInt16(wav, pos + 10);
                Frequency = BitConverter.ToInt32(wav, pos + 12);
            }
            else if (chunkId == "data")
            {
                dataStart = pos + 8;
                dataSize = Math.Min(chunkSize, wav.Length - dataStart);
                break;
            }
            pos += 8 + chunkSize + (chunkSize & 1);
        }

        if (ChannelCount < 1)
        {
            ChannelCount = 1;
        }

        SampleCount = dataStart < 0 ? 0 : dataSize / 2 / ChannelCount;
        LeftChannel = new float[SampleCount];
        for (int i = 0; i < SampleCount; i++)
        {
            LeftChannel[i] = BitConverter.ToInt16(wav, dataStart + i * 2 * ChannelCount) / 32768f;
        }
    }
}
