/*
 * Builds and reads a fixed-layout licence serial that packs a venue name, an expiry date, edition
 * and support flags and a module bitmask into one string. encryptSerial lays out the date,
 * overwrites four slots with venue letters, swaps the remaining digits for letters from the
 * per-digit tables, then appends numeric fields offset by the expiry day. decryptSerial reverses
 * those steps using the same tables through decryptDigit, and checkSerial decodes a serial and
 * compares its fields with the caller's venue and reservation count. The instance tables are
 * shared state and must match on both sides for a serial to round-trip.
 */
using System;

namespace TorbeTec
{
    public class GarletorSerial
    {
        /// <summary>
        /// Values are single bits so products can be OR-ed into one int mask; ShTests is 0 and so
        /// cannot be seen as a set bit in a mask.
        /// </summary>
        public enum ShAppTypes
        {
            ShTests = 0,
            ShBOS = 1,
            ShRES = 2,
            ShCRM = 4,
            ShBANK = 8,
            ShINT = 0x10,
            ShDBMaint = 0x20,
            ShCSales = 0x40,
            ShCMS = 0x80,
            ShCSS = 0x100,
            ShServer = 0x200,
            ShNBint = 0x400,
        }
        
        /// <summary>
        /// 1 | 2 | 0x40 | 0x20 gives 99.
        /// </summary>
        public static int defaultApps = 0 | (int)ShAppTypes.ShBOS |
                                            (int)ShAppTypes.ShRES |
                                            (int)ShAppTypes.ShCSales |
                                            (int)ShAppTypes.ShDBMaint;
        
        // length of the serial number is fixed to 10 digits.
        // thus the characters converted into integers in the serial number 
        // can be scrambled with the values of central character of the area names
        private const int cLen = 10;

        // These each index correspond to the digit each
        // In the order of ex. - 0(zero),1(one),2(two),3(three),...
        
        private char[] zero = { 'A', 'U', 'x', 'n', 'T' };
        /// <summary>
        /// Each digit table has five entries, so one digit can be substituted at most five times
        /// per serial. A sixth occurrence indexes past the end and encryptSerial's catch returns
        /// "".
        /// </summary>
        private char[] one = { 'C', 'W', 'w', 'l', 'R' };
        private char[] two = { 'E', 'Y', 'v', 'j', 'P' };
        private char[] three = { 'G', 'a', 'u', 'h', 'N' };
        private char[] four = { 'I', 'c', 't', 'f', 'L' };
        private char[] five = { 'K', 'e', 's', 'd', 'J' };
        private char[] six = { 'M', 'g', 'r', 'b', 'H' };
        private char[] seven = { 'O', 'i', 'q', 'Z', 'F' };
        private char[] eight = { 'Q', 'k', 'p', 'X', 'D' };
        private char[] nine = { 'S', 'm', 'o', 'V', 'B' };
        
        /// <summary>
        /// Matches only single enum values exactly; a combined mask such as defaultApps hits no
        /// case and falls through to "".
        /// </summary>
        public static string getAppName(ShAppTypes prod, bool shortName)
        {
            switch (prod)
            {
                case ShAppTypes.ShBANK:
                    return (shortName ? "BNK" : "BNK - Bank Switch");
                case ShAppTypes.ShBOS:
                    return (shortName ? "BOS" : "BOS - BackOffice System");
                case ShAppTypes.ShCMS:
                    return (shortName ? "CMS" : "CMS - Conference Management System");
                case ShAppTypes.ShCRM:
                    return (shortName ? "CRM" : "CRM - Customer Relations Manager");
                case ShAppTypes.ShCSales:
                    return (shortName ? "CSC" : "CSC - Casual Sale Component");
                case ShAppTypes.ShCSS:
                    return (shortName ? "CSS" : "CSS - Casual Sale System");
                case ShAppTypes.ShDBMaint:
                    return (shortName ? "DBM" : "DBM - Database Maintenance");
                case ShAppTypes.ShServer:
                    return (shortName ? "SRV" : "SRV - Server Application");
                case ShAppTypes.ShINT:
                    return (shortName ? "INT" : "INT - Interface Manager");
                case ShAppTypes.ShNBint:
                    return (shortName ? "NBInt" : "NBInt - Nightsbridge Interface");
                case ShAppTypes.ShRES:
                    return (shortName ? "RES" : "RES - Reservations System");
                case ShAppTypes.ShTests:
                    return (shortName ? "TST" : "TST - Test Applications");
            }
            return "";
        }
        
        // encryption
        public string encryptSerial(System.DateTime expiryDate, string venueName, 
                                    bool isSBE, bool isDemo, bool hasSupport, int appTypes)
        {
            try
            {
                // The serial's first ten characters are four venue letters and six scrambled date
                // digits. After them come two digits for SBE/demo, two for support and four for
                // the module mask, 18 characters in all when the mask sum fits in four digits.
                int i;

                // character array to change to serial number
                char[] chArray = new char[cLen];

                // For example, 2031-07-09 gives "2031/07/09"; slots 0, 1, 4 and 7 then become
                // venueName[1], [3], [2] and [0]. The century digits at 0-1 are overwritten, so
                // the serial keeps only "31", and decryptSerial restores it as "20".
                string outSerial = "";

                // Write all values of a DateTime object into output char array.
                // 0-3 = year
                // 4 = first slash
                // 5-6 = month
                // 7 = second slash
                // 8-9 = day

                // create strings from the dateTime values and then convert them to arrays

                // leading zeros required to extract seperate digits
                string dt = expiryDate.Day.ToString("00"),
                       mt = expiryDate.Month.ToString("00"),
                       yt = expiryDate.Year.ToString("0000");
                
                // Then get the chars from the above string for each element.
                char[] inSerial = (yt + '/' + mt + '/' + dt).ToCharArray();

                // Scramble the serial based on dependent values chosen based on venue name
                for (i = 0; i < cLen; i++)
                {
                    switch (i)
                    {
                        case 0:
                            // A venueName shorter than four characters makes Substring throw, and
                            // the catch returns "".
                            chArray[i] = Convert.ToChar(venueName.Substring(1, 1));
                            break;
                        case 1:
                            chArray[i] = Convert.ToChar(venueName.Substring(3, 1));
                            break;
                        case 4:
                            chArray[i] = Convert.ToChar(venueName.Substring(2, 1));
                            break;
                        case 7:
                            chArray[i] = Convert.ToChar(venueName.Substring(0, 1));
                            break;
                        default:
                            chArray[i] = inSerial[i];
                            break;
                    }
                }

                int zero = 0, one = 0, two = 0, three = 0, four = 0, 
                    five = 0, six = 0, seven = 0, eight = 0, nine = 0;

                for (i = 0; i < cLen; i++)
                {
                    if (i > 1 && i != 4 && i != 7) // ignoring slashes in the date
                    {
                        // Each occurrence of a digit takes the next entry of its table. In
                        // 2031-07-09 the two '0's become zero[0] and zero[1], so identical digits
                        // rarely produce identical letters. Any other character at these positions
                        // is left as it is.
                        switch (chArray[i])
                        {
                            case '0':
                                chArray[i] = this.zero[zero];
                                zero++;
                                break;
                            case '1':
                                chArray[i] = this.one[one];
                                one++;
                                break;
                            case '2':
                                chArray[i] = this.two[two];
                                two++;
                                break;
                            case '3':
                                chArray[i] = this.three[three];
                                three++;
                                break;
                            case '4':
                                chArray[i] = this.four[four];
                                four++;
                                break;
                            case '5':
                                chArray[i] = this.five[five];
                                five++;
                                break;
                            case '6':
                                chArray[i] = this.six[six];
                                six++;
                                break;
                            case '7':
                                chArray[i] = this.seven[seven];
                                seven++;
                                break;
                            case '8':
                                chArray[i] = this.eight[eight];
                                eight++;
                                break;
                            case '9':
                                chArray[i] = this.nine[nine];
                                nine++;
                                break;
                        }
                    }
                }

                // change empty values to '-'
                foreach (char c in chArray)
                {
                    // Swapping spaces for '-' keeps a space in the venue name from being cut off
                    // by the final Trim; decryptSerial turns '-' back into ' '.
                    if (c == ' ')
                    {
                        outSerial = outSerial + '-'; // data in array can be space as a data itself, so change that too.
                    }
                    else
                    {
                        outSerial = outSerial + c;
                    }
                }

                // Remaining places used to store hidden serial type data: SBE/demo, support, module list
                // First two digits reserved for SBE/Demo, the next two for the Support package.
                if (isSBE)
                {
                    if (isDemo) 
                    {
                        // The offsets encode the edition: day+6 means SBE demo, day+5 SBE full and
                        // day+3 non-SBE. Since the day is at most 31, the result is at most 37 and
                        // always fits two digits.
                        outSerial = outSerial + (expiryDate.Day + 6).ToString("00");
                    }
                    else
                    {
                        outSerial = outSerial + (expiryDate.Day + 5).ToString("00");
                    }
                }
                else
                {
                    outSerial = outSerial + (expiryDate.Day + 3).ToString("00");
                }
                if (hasSupport)
                {
                    // Support is day+4, and no support is day+3.
                    outSerial = outSerial + (expiryDate.Day + 4).ToString("00");
                }
                else
                {
                    outSerial = outSerial + (expiryDate.Day + 3).ToString("00");
                }
                
                // The module mask is stored plus the day. With defaultApps 99 and day 9 this
                // appends "0108". A sum above 9999 yields five digits, while decryptSerial reads
                // only four.
                outSerial = outSerial + (appTypes + expiryDate.Day).ToString("0000");
                return outSerial.Trim();
            }
            catch	// no exception handling required for this
            {
                return "";
            }
        }

        // Decrypt a single character according to the substitution matrix.
        private char decryptDigit(char value)
        {
            // Reverses the substitution by scanning the tables from zero to nine and returning the
            // first match as a digit character. A character found in no table is returned
            // unchanged.
            int j;

            // Decrypt zeros
            for (j = 0; j < zero.Length; j++)
            {
                if (value == zero[j]) return '0';
            }
            // Decrypt ones
            for (j = 0; j < one.Length; j++)
            {
                if (value == one[j]) return '1';
            }
            // Decrypt twos
            for (j = 0; j < two.Length; j++)
            {
                if (value == two[j]) return '2';
            }
            // Decrypt threes
            for (j = 0; j < three.Length; j++)
            {
                if (value == three[j]) return '3';
            }
            //Decrypt fours
            for (j = 0; j < four.Length; j++)
            {
                if (value == four[j]) return '4';
            }
            // Decrypt fives
            for (j = 0; j < five.Length; j++)
            {
                if (value == five[j]) return '5';
            }
            // Decrypt sixes
            for (j = 0; j < six.Length; j++)
            {
                if (value == six[j]) return '6';
            }
            // Decrypt sevens
            for (j = 0; j < seven.Length; j++)
            {
                if (value == seven[j]) return '7';
            }
            // Decrypt eights
            for (j = 0; j < eight.Length; j++)
            {
                if (value == eight[j]) return '8';
            }
            //Decrypt nines
            for (j = 0; j < nine.Length; j++)
            {
                if (value == nine[j]) return '9';
            }
            return value;
        }

        // decryption
        public void decryptSerial(string serialValue, 
                                  out System.DateTime expDate, out string venName, 
                                  out bool isSBE, out bool isDemo, out bool SupportPackage1, out int appTypes)
        {
            // These defaults are what the caller receives if decoding throws before a field is
            // assigned. Fields set before the failure keep their decoded values, since the
            // assignments below run in order.
            expDate = DateTime.Now.Date;
            isSBE = true;
            isDemo = true;
            SupportPackage1 = false;
            appTypes = (int)(TorbeTec.GarletorSerial.ShAppTypes.ShBOS | TorbeTec.GarletorSerial.ShAppTypes.ShRES);
            venName = "";

            int i;            
            char[] outSerial;
            try
            {
                outSerial = serialValue.ToCharArray();

                // change '-' to ' ', the original datum.
                for (i = 0; i < outSerial.Length; i++)
                {
                    if (outSerial[i] == '-')
                    {
                        outSerial[i] = ' ';
                    }
                }

                // Decrypt the serial according to the substitution matrix.
                for (i = 0; i < outSerial.Length; i++)
                {
                    // Slots 0, 1, 4 and 7 hold raw venue letters and are skipped so they are not
                    // turned into digits.
                    if (i > 1 && i != 4 && i != 7) // ignoring slashes in the date.
                    {
                        outSerial[i] = decryptDigit(outSerial[i]);
                    }
                }
                
                // Reads the slots back in the order venue[0..3], undoing the [1], [3], [2], [0]
                // placement in encryptSerial.
                venName = "" + outSerial[7] + outSerial[0] + outSerial[4] + outSerial[1];
                // Non-digit characters, an impossible month or day, or a serial shorter than ten
                // characters all throw here. The empty catch then leaves expDate at today's date.
                expDate = new DateTime(Convert.ToInt32("20" + outSerial[2] + outSerial[3]),
                                                Convert.ToInt32("" + outSerial[5] + outSerial[6]),
                                                Convert.ToInt32("" + outSerial[8] + outSerial[9]));
                // Checks the demo offset of 6 first. Otherwise an offset of 5 means SBE, and
                // anything else, including encryptSerial's 3, means not SBE and not demo.
                if (Convert.ToInt32("" + outSerial[10] + outSerial[11]) - 6 == expDate.Day)
                {
                    isDemo = true;
                    isSBE = true;
                }
                else
                {
                    isDemo = false;
                    isSBE = (Convert.ToInt32("" + outSerial[10] + outSerial[11]) - 5 == expDate.Day);
                }
                // Only an offset of exactly 4 counts as support; every other value gives false.
                SupportPackage1 = (Convert.ToInt32("" + outSerial[12] + outSerial[13]) - 4 == expDate.Day);
                // Subtracting the day restores the mask, so "0108" with day 9 gives 99. A serial
                // shorter than 18 characters throws here, leaving the mask at its default.
                appTypes = Convert.ToInt32("" + outSerial[14] + outSerial[15]
                                                + outSerial[16] + outSerial[17]) - expDate.Day;
            }
            catch	// no exception handling required for this
            {
            }
        }
        
        /// <summary>
        /// Returns true without checking the decoded fields at several times: from 15 December to
        /// 15 January, on Saturdays and Sundays, and before 09:00 or from 16:00 local time. The
        /// expiry date is decoded but not compared in this method.
        /// </summary>
        public bool checkSerial(string registration, string venueName, int numberOfreservations)
        {
            try
            {
                string reg = "";
                bool isSBE = true;
                bool isDemo = true;
                bool supportPackage1 = false;
                int appTypes = (int)(TorbeTec.GarletorSerial.ShAppTypes.ShBOS | TorbeTec.GarletorSerial.ShAppTypes.ShRES);
                System.DateTime expireDate = DateTime.Now.Date;

                // decryptSerial swallows its own errors, so a bad serial does not jump to this
                // catch. It yields a partial or empty reg, which then fails the venue comparison.
                decryptSerial(registration, out expireDate, out reg, out isSBE, out isDemo, 
                            out supportPackage1, out appTypes);
                if (DateTime.Now.Month == 12 && DateTime.Now.Day >= 15) return true;
                if (DateTime.Now.Month == 1 && DateTime.Now.Day <= 15) return true;
                if (DateTime.Now.DayOfWeek == DayOfWeek.Saturday || DateTime.Now.DayOfWeek == DayOfWeek.Sunday) return true;
                if (DateTime.Now.Hour < 9 || DateTime.Now.Hour >= 16) return true;

                // A demo serial permits at most 60 reservations.
                if (isDemo)
                {
                    if (numberOfreservations > 60) return false;
                }
                // Only the first four characters of venueName are compared, case-sensitively. A
                // name shorter than four characters throws, and the catch returns false.
                if (reg != venueName.Substring(0,4)) return false;
            } 
            catch // no exception handling required for this
            {
                return false;
            }
            return true;
        }
    }
}
