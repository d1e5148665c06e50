// Stand-in base for the key-card encoders the suite drives over TCP (VingCard, Salto, Miwa, HotelTronix;
// own code written from the callers in BelsaTro/): listens on 127.0.0.1 at the given port (0 takes a
// free one, see Port), serves each connection on its own thread and keeps the card requests it receives.
// Status is the result the encoder gives a card request ("0" = card cut).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs.KeyCards
{
    public abstract class EncoderStandIn : IDisposable
    {
        private readonly TcpListener listener;
        private readonly List<string> requests = new List<string>();

        public string Status = "0";

        protected EncoderStandIn(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public string[] Requests { get { lock (requests) return requests.ToArray(); } }

        protected void Record(string request) { lock (requests) requests.Add(request); }

        protected abstract void Serve(Stream stream);

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() =>
                    {
                        using (client)
                            try { Serve(client.GetStream()); }
                            catch (IOException) { }
                            catch (ObjectDisposedException) { }
                    }) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        protected static byte[] Read(Stream stream, int count)
        {
            byte[] bytes = new byte[count];
            for (int done = 0, n; done < count; done += n)
                if ((n = stream.Read(bytes, done, count - done)) <= 0) throw new EndOfStreamException();
            return bytes;
        }

        /// <summary>Reads up to and including pEnd and gives the bytes before it.</summary>
        protected static byte[] ReadUntil(Stream stream, byte pEnd)
        {
            MemoryStream bytes = new MemoryStream();
            for (byte b; (b = Read(stream, 1)[0]) != pEnd; ) bytes.WriteByte(b);
            return bytes.ToArray();
        }

        /// <summary>Writes STX text ETX and the XOR of every byte after STX.</summary>
        protected static void WriteFrame(Stream stream, string text)
        {
            byte[] frame = Encoding.ASCII.GetBytes("\x02" + text + "\x03_");
            byte bcc = 0;
            for (int i = 1; i < frame.Length - 1; i++) bcc ^= frame[i];
            frame[frame.Length - 1] = bcc;
            stream.Write(frame, 0, frame.Length);
        }

        public void Dispose() { listener.Stop(); }
    }
}
