// Stand-in for a VingCard Vision encoder server (BelsaTro.BelsaTro, key-card provider 2): each message is
// the 18-byte header (sync 0x55555555 0xAAAAAAAA, version, command, body size) and its body, and is answered
// with the same message carrying the result: nRet 0 for Register (1) and Unregister (2), Status for an
// encode (4). Requests holds "1:<licence>\x1E<application>", "2:" and "4:<card fields>".
using System;
using System.IO;
using System.Text;

namespace Stubs.KeyCards
{
    public class VingCardEncoder : EncoderStandIn
    {
        public VingCardEncoder(int port) : base(port) { }

        protected override void Serve(Stream stream)
        {
            while (true)
            {
                byte[] header = Read(stream, 18);
                if (BitConverter.ToUInt32(header, 0) != 0x55555555 || BitConverter.ToUInt32(header, 4) != 0xAAAAAAAA) return;
                uint command = BitConverter.ToUInt32(header, 10);
                byte[] body = Read(stream, (int)BitConverter.ToUInt32(header, 14));
                switch (command)
                {
                    case 1:
                        Record("1:" + Text(body, 0, 20) + "\x1E" + Text(body, 20, 20));
                        Array.Clear(body, 40, 4);
                        break;
                    case 2:
                        Record("2:");
                        Array.Clear(body, 0, 4);
                        break;
                    case 4:
                        Record("4:" + Text(body, 1, 512));
                        Encoding.ASCII.GetBytes(Status.PadRight(3, '\0'), 0, 3, body, 516);
                        break;
                    default:
                        return;
                }
                stream.Write(header, 0, header.Length);
                stream.Write(body, 0, body.Length);
            }
        }

        private static string Text(byte[] bytes, int offset, int length)
        {
            return Encoding.ASCII.GetString(bytes, offset, length).Split('\0')[0];
        }
    }
}
