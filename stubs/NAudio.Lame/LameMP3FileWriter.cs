// Stand-in for NAudio.Lame (managed LAME wrapper not available here): a write-only stream taking 16-bit PCM
// and writing MP3 to the output stream, handing the encoding on to Debian's libmp3lame0 (libmp3lame.so.0).
using System;
using System.IO;
using System.Runtime.InteropServices;
using NAudio.Wave;

namespace NAudio.Lame
{
    public class LameMP3FileWriter : Stream
    {
        private const string Lame = "libmp3lame.so.0";

        [DllImport(Lame)] private static extern IntPtr lame_init();
        [DllImport(Lame)] private static extern int lame_set_num_channels(IntPtr gfp, int channels);
        [DllImport(Lame)] private static extern int lame_set_in_samplerate(IntPtr gfp, int rate);
        [DllImport(Lame)] private static extern int lame_set_brate(IntPtr gfp, int kbps);
        [DllImport(Lame)] private static extern int lame_init_params(IntPtr gfp);
        [DllImport(Lame)] private static extern int lame_encode_buffer(IntPtr gfp, short[] left, short[] right, int samples, byte[] mp3, int mp3Size);
        [DllImport(Lame)] private static extern int lame_encode_buffer_interleaved(IntPtr gfp, short[] pcm, int samples, byte[] mp3, int mp3Size);
        [DllImport(Lame)] private static extern int lame_encode_flush(IntPtr gfp, byte[] mp3, int mp3Size);
        [DllImport(Lame)] private static extern int lame_close(IntPtr gfp);

        private readonly Stream _output;
        private readonly int _channels;
        private readonly byte[] _pcm;
        private int _pcmLength;
        private IntPtr _lame;

        public LameMP3FileWriter(Stream outStream, WaveFormat format, int bitRate)
        {
            _output = outStream;
            // The format's BitsPerSample and encoding are never read, so input is always taken as
            // 16-bit PCM. NAudio.Lame also accepts 32-bit IEEE float.
            _channels = format.Channels;
            _pcm = new byte[4096 * 2 * _channels];
            _lame = lame_init();
            lame_set_num_channels(_lame, _channels);
            lame_set_in_samplerate(_lame, format.SampleRate);
            lame_set_brate(_lame, bitRate);
            if (lame_init_params(_lame) < 0)
            {
                lame_close(_lame);
                _lame = IntPtr.Zero;
                throw new InvalidOperationException("lame_init_params failed.");
            }
        }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => _lame != IntPtr.Zero;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();

        public override void Write(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int n = Math.Min(count, _pcm.Length - _pcmLength);
                Buffer.BlockCopy(buffer, offset, _pcm, _pcmLength, n);
                _pcmLength += n;
                offset += n;
                count -= n;
                if (_pcmLength == _pcm.Length)
                {
                    Encode();
                }
            }
        }

        // Encodes the whole frames (a sample for every channel) held so far; a partial frame stays for the next write.
        private void Encode()
        {
            int frameBytes = 2 * _channels;
            int samples = _pcmLength / frameBytes;
            if (samples == 0)
            {
                return;
            }
            var pcm = new short[samples * _channels];
            Buffer.BlockCopy(_pcm, 0, pcm, 0, samples * frameBytes);
            var mp3 = new byte[samples * 5 / 4 + 7200];
            int written = _channels == 2
                ? lame_encode_buffer_interleaved(_lame, pcm, samples, mp3, mp3.Length)
                : lame_encode_buffer(_lame, pcm, pcm, samples, mp3, mp3.Length);
            if (written < 0)
            {
                throw new IOException("lame_encode_buffer failed: " + written);
            }
            _output.Write(mp3, 0, written);
            _pcmLength -= samples * frameBytes;
            Buffer.BlockCopy(_pcm, samples * frameBytes, _pcm, 0, _pcmLength);
        }

        public override void Flush()
        {
            _output.Flush();
        }

        protected override void Dispose(bool disposing)
        {
            if (_lame != IntPtr.Zero)
            {
                Encode();
                var mp3 = new byte[7200];
                int written = lame_encode_flush(_lame, mp3, mp3.Length);
                if (written > 0)
                {
                    _output.Write(mp3, 0, written);
                }
                _output.Flush();
                lame_close(_lame);
                _lame = IntPtr.Zero;
            }
            base.Dispose(disposing);
        }
    }
}
