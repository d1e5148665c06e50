// Stand-in for a Salto PC interface (BelsaTro.SuhSaltoCardInterface): frames end with CR. The enquiry
// STX ENQ ETX is answered with ACK, or NAK when Status is not "0" (encoder busy). A card command
// STX <fields separated by byte 0xB3> ETX is recorded as its text (separator shown as '│') and echoed back,
// which is how the encoder reports the card cut.
using System.IO;
using System.Linq;
using System.Text;

namespace Stubs.KeyCards
{
    public class SaltoEncoder : EncoderStandIn
    {
        public SaltoEncoder(int port) : base(port) { }

        protected override void Serve(Stream stream)
        {
            while (true)
            {
                byte[] frame = ReadUntil(stream, 13);
                if (frame.SequenceEqual(new byte[] { 2, 5, 3 }))
                {
                    stream.WriteByte((byte)(Status == "0" ? 6 : 0x15));
                    continue;
                }
                Record(new string(frame.Skip(1).Take(frame.Length - 2).Select(b => b == 0xB3 ? '│' : (char)b).ToArray()));
                stream.Write(frame, 0, frame.Length);
                stream.WriteByte(13);
            }
        }
    }
}
