// Stand-in for a HotelTronix encoder (BelsaTro.HotelTronix): a request is STX <terminal id>03<I|G>|R<room>|
// N<surname>|D<begin>|O<end> ETX BCC; it is recorded and answered STX <first 4 characters of the request>
// <Status> ETX BCC.
using System.IO;
using System.Text;

namespace Stubs.KeyCards
{
    public class HotelTronixEncoder : EncoderStandIn
    {
        public HotelTronixEncoder(int port) : base(port) { }

        protected override void Serve(Stream stream)
        {
            while (true)
            {
                if (Read(stream, 1)[0] != 2) continue;
                string text = Encoding.ASCII.GetString(ReadUntil(stream, 3));
                Read(stream, 1);
                Record(text);
                WriteFrame(stream, text.Substring(0, System.Math.Min(4, text.Length)) + Status);
            }
        }
    }
}
