// Stand-in for the WavUtility helper: WAV bytes to an AudioClip and back. Reading uses the engine
// stand-in's WAV parser; writing hands on to the project's own AudioClipEncodeToWav.EncodeToWAV
// (16-bit PCM).
using System;
using System.IO;
using UnityEngine;

public class WavUtility
{
    /// <summary>A clip of the WAV's samples from sample frame offsetSamples on.</summary>
    public static AudioClip ToAudioClip(byte[] fileBytes, int offsetSamples = 0, string name = "wav")
    {
        AudioClip wav = AudioClip.FromBytes(fileBytes);
        int frames = Math.Max(0, wav.samples - offsetSamples);
        float[] data = new float[frames * wav.channels];
        if (frames > 0)
        {
            wav.GetData(data, offsetSamples);
        }
        return new AudioClip(name, frames, wav.channels, wav.frequency, data);
    }

    public static byte[] FromAudioClip(AudioClip audioClip)
    {
        return AudioClipEncodeToWav.EncodeToWAV(audioClip);
    }

    /// <summary>Also writes the WAV to persistentDataPath/dirname/&lt;time&gt;.wav when saveAsFile,
    /// and gives that path (else an empty path).</summary>
    public static byte[] FromAudioClip1(AudioClip audioClip, out string filepath, bool saveAsFile = true, string dirname = "recordings")
    {
        byte[] bytes = FromAudioClip(audioClip);
        filepath = string.Empty;
        if (saveAsFile)
        {
            string dir = Path.Combine(Application.persistentDataPath, dirname);
            Directory.CreateDirectory(dir);
            filepath = Path.Combine(dir, DateTime.Now.ToString("yyMMdd-HHmmss-fff") + ".wav");
            File.WriteAllBytes(filepath, bytes);
        }
        return bytes;
    }
}
