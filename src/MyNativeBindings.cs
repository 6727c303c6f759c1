/*
 * Decodes an MP3 byte array into a mono Unity AudioClip. NAudio converts the MP3 to PCM, the PCM
 * is rewritten as an in-memory WAV, and those bytes go to WAV for samples and frequency.
 * MyNativeBindings has no members.
 */
using System;
using System.IO;
using NAudio.Wave;
using UnityEngine;

public class MyNativeBindings
{
}

public static class NAudioPlayer
{
    public static AudioClip FromMp3Data(byte[] data)
    {
        // Load the data into a stream
        MemoryStream mp3stream = new MemoryStream(data);
        // Convert the data in the stream to WAV format
        Mp3FileReader mp3audio = new Mp3FileReader(mp3stream);
        WaveStream waveStream = WaveFormatConversionStream.CreatePcmStream(mp3audio);
        // Convert to WAV data
        WAV wav = new WAV(AudioMemStream(waveStream).ToArray());
        // Only LeftChannel is copied into a one-channel clip, so stereo input keeps its left side
        // only. Each clip gets the same name, testSound.
        AudioClip audioClip = AudioClip.Create("testSound", wav.SampleCount, 1, wav.Frequency, false);
        audioClip.SetData(wav.LeftChannel, 0);
        return audioClip;
    }

    static MemoryStream AudioMemStream(WaveStream waveStream)
    {
        MemoryStream outputStream = new MemoryStream();
        using (WaveFileWriter waveFileWriter = new WaveFileWriter(outputStream, waveStream.WaveFormat))
        {
            byte[] bytes = new byte[waveStream.Length];
            waveStream.Position = 0;
            // The full PCM length is read in one call. Convert.ToInt32 throws OverflowException if
            // the length is above int.MaxValue bytes.
            waveStream.Read(bytes, 0, Convert.ToInt32(waveStream.Length));
            waveFileWriter.Write(bytes, 0, bytes.Length);
            waveFileWriter.Flush();
        }
        return outputStream;
    }
}
