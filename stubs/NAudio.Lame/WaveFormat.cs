// Stand-in for NAudio.Wave.WZT (NAudio not available here): the PCM format handed to LameMP3FileWriter (16-bit samples).
namespace NAudio.Wave.WZT
{
    public class WaveFormat
    {
        public WaveFormat(int rate, int bits, int channels)
        {
            SampleRate = rate;
            Channels = channels;
        }

        public int SampleRate { get; private set; }

        public int Channels { get; private set; }
    }
}
