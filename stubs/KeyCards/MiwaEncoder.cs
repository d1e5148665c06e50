// Stand-in for a Miwa card terminal (BelsaTro.Miwa): frames are STX text ETX BCC (XOR of the bytes after
// STX); the PC's ACK is 00 06 06. A status check CES<id> is answered RES<id>0 (terminal ready), an issue
// request DIC<id>... is recorded and answered PIC<id><Status>.
using System.IO;
using System.Text;

namespace Stubs.KeyCards
{
    public class MiwaEncoder : EncoderStandIn
    {
        public MiwaEncoder(int port) : base(port) { }

        protected override void Serve(Stream stream)
        {
            while (true)
            {
                int first = Read(stream, 1)[0];
                if (first == 0) Read(stream, 2);
                if (first != 2) continue;
                string text = Encoding.ASCII.GetString(ReadUntil(stream, 3));
                Read(stream, 1);
                Record(text);
                string id = text.Length >= 5 ? text.Substring(3, 2) : "00";
                if (text.StartsWith("CES")) WriteFrame(stream, "RES" + id + "0");
                else if (text.StartsWith("DIC")) WriteFrame(stream, "PIC" + id + Status);
            }
        }
    }
}
