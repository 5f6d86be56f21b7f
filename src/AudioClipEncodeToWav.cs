/*
 * Turns an AudioClip's samples into byte arrays, and into a complete 16-bit PCM WAV file held in
 * memory. GetData and SetData move the raw 32-bit float samples to and from bytes unchanged.
 * GetData16 scales the samples to 16-bit integers. EncodeToWAV writes those integers after 44
 * reserved bytes, then seeks back and fills in the header from the finished stream length and the
 * clip's channel count and frequency.
 */
using UnityEngine; 
using System; 
using System.IO; 
using System.Text;
 
public static class AudioClipEncodeToWav  
{ 
 
  public static byte[] GetData(this AudioClip clip)  
  { 
    // Every interleaved sample is read, samples × channels floats, and copied bit for bit at 4
    // bytes each.
    var floatData = new float[clip.samples * clip.channels]; 
    clip.GetData(floatData, 0); 
     
    var bytes = new byte[floatData.Length * 4]; 
    Buffer.BlockCopy(floatData, 0, bytes, 0, bytes.Length); 
    return bytes; 
  } 
 
  public static void SetData(this AudioClip clip, byte[] bytes)  
  { 
    // Sized at one float per 4 bytes, so SetData undoes GetData.
    var floatData = new float[bytes.Length / 4]; 
    Buffer.BlockCopy(bytes, 0, floatData, 0, bytes.Length); 
    clip.SetData(floatData, 0); 
  } 
 
  public static byte[] GetData16(this AudioClip clip)  
  { 
    var samples = new float[clip.samples * clip.channels]; 
    clip.GetData(samples, 0); 
    byte[] bytes = new byte[samples.Length * 2]; 
    int rescaleFactor = 32767;  
     
    for (int i = 0; i < samples.Length; i++)  
    { 
      // The cast truncates toward zero, e.g. 0.5 × 32767 = 16383.5 → 16383 and -1.0 → -32767.
      short val = (short)(samples[i] * rescaleFactor); 
      BitConverter.GetBytes(val).CopyTo(bytes, i * 2); 
    } 
     
    return bytes; 
  } 
   
 
  public static byte[] EncodeToWAV(this AudioClip clip)  
  { 
    byte[] bytes = null; 
 
    using (MemoryStream stream = new MemoryStream())  
    { 
      // Leave room for the wav header which we will fill in after we know the size. 
      stream.Write(new byte[44], 0, 44);  
       
      var data16bit = clip.GetData16(); 
      stream.Write(data16bit, 0, data16bit.Length); 
 
      // Go back and write wav header 
      stream.Seek(0, SeekOrigin.Begin);  
       
      // "RIFF" chunk descriptor 
      var riff = System.Text.Encoding.UTF8.GetBytes("RIFF"); 
      stream.Write(riff, 0, riff.Length); 
       
      // The long overload gives 8 bytes and only the first 4 are written. The value leaves out
      // "RIFF" and this field, e.g. 24000 data bytes → 24044 − 8 = 24036.
      var chunkSize = BitConverter.GetBytes(stream.Length - 8); 
      stream.Write(chunkSize, 0, 4); 
       
      var wave = System.Text.Encoding.UTF8.GetBytes("WAVE"); 
      stream.Write(wave, 0, wave.Length); 
     
      var fmt = System.Text.Encoding.UTF8.GetBytes("fmt "); 
      stream.Write(fmt, 0, fmt.Length); 
       
      var subChunk1 = BitConverter.GetBytes(16); 
      stream.Write(subChunk1, 0, subChunk1.Length); 
         
      UInt16 two = 2; 
      UInt16 one = 1; 
 
      var audioFormat = BitConverter.GetBytes(one); 
      stream.Write(audioFormat, 0, audioFormat.Length); 
       
      // clip.channels is an int; only its first 2 bytes fill the 16-bit field.
      var numChannels = BitConverter.GetBytes(clip.channels); 
      stream.Write(numChannels, 0, 2); 
       
      var sampleRate = BitConverter.GetBytes(clip.frequency); 
      stream.Write(sampleRate, 0, sampleRate.Length);  
       
      var byteRate = BitConverter.GetBytes(clip.frequency * clip.channels * 2);  
      // sampleRate * bytesPerSample*number of channels, here 44100*2*2 
      stream.Write(byteRate, 0, byteRate.Length); 
       
      UInt16 blockAlign = (ushort)(clip.channels * 2);  
      // 音频块的对齐基本单位
      stream.Write(BitConverter.GetBytes(blockAlign), 0, 2); 
       
      UInt16 bps = 16;  
      var bitsPerSample = BitConverter.GetBytes(bps); 
      stream.Write(bitsPerSample, 0, bitsPerSample.Length); 
       
      var datastring
       
      = System.Text.Encoding.UTF8.GetBytes("data"); 
      stream.Write(datastring, 0, datastring.Length); 
       
      // Equals the length GetData16 wrote, e.g. 12000 samples × 1 channel × 2 = 24000.
      var subChunk2 = BitConverter.GetBytes(clip.samples * clip.channels * 2); 
      stream.Write(subChunk2, 0, subChunk2.Length); 
       
       
      bytes = stream.ToArray(); 
    } 
    return bytes; 
  } 
}
