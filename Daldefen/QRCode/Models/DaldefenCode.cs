using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Daldefen.Common;
using Daldefen.Common.Utility;
using Daldefen.QRCode.Enums;
using Daldefen.QRCode.Models.AvroModels;
using Daldefen.QRCode.Utility;

namespace Daldefen.QRCode.Models
{
    /// <summary>
    /// Represents a Daldefen Code
    /// </summary>
    public class DaldefenCode
    {
        /// <summary>
        /// Set when the caller supplied the POS reference or asked for no defaults; while false,
        /// every serialization replaces the POS reference with a fresh one.
        /// </summary>
        private bool _customPosReference;
        
        /// <summary>
        ///     Gets or Sets type of the Daldefen Code
        /// </summary>
        public DaldefenCodeType Type { get; set; }

        /// <summary>
        ///     Gets or Sets the default tip selection for Restaurant codes.
        /// </summary>
        public TipOption DefaultTip { get; set; }

        /// <summary>
        /// Gets or Sets the default managed fields and values.
        /// </summary>
        public List<PaymentField> PaymentFields { get; set; }
        
        /// <summary>
        ///     Indicates whether the original Daldefen Code string was encrypted.
        /// </summary>
        public bool Encrypted { get; set; }

        /// <summary>
        ///     Gets or Sets the bill items for restaurant and universal type.
        /// </summary>
        public IEnumerable<BillItem> BillItems { get; set; }

        /// <param name="useDefaults">Optionally creates the code with default configuration from Setup.Initialize()</param>
        public DaldefenCode(bool useDefaults = true) : this(DaldefenCodeType.Invoice, useDefaults)
        {
        }

        public DaldefenMerchantDetails MerchantDetails = new DaldefenMerchantDetails();

        /// <summary>
        ///     Used to check if the original code from Daldefen was parsed from scan i.e. is not a new created Daldefen Code.
        /// </summary>
        public string OriginalValue = "";

        /// <summary>
        /// Overwritten by Parse with the version read from the scanned URL; codes without a version
        /// in the URL keep 2.
        /// </summary>
        public int Version = 2;

        public DaldefenCode(DaldefenCodeType type, bool useDefaults = true)
        {
            // Setup must be initialized first; the defaults below read merchant name and currency
            // from it.
            Guard.IsTrue(Setup.IsInitialized(), "IsInitialized");
            // Without defaults PaymentFields and BillItems stay null, so BillAmount, ShowTip,
            // Reference and serialization throw until the caller assigns them.
            if (!useDefaults)
            {
                // Marking the reference as custom keeps serialization from replacing it, though a
                // blank reference is still regenerated.
                _customPosReference = true;
                return;
            }

            PaymentFields = new List<PaymentField>
            {
                new PaymentField(PaymentFieldType.Amount),
                new PaymentField(PaymentFieldType.PointofSaleUniqueReference)
                {
                    Value = Daldefen.Common.Utility.PosReference.GenerateFromMacAddress()
                }
            };
            // The merchant name field is added only when a name was configured, so an unnamed
            // merchant sends no empty name.
            if (!string.IsNullOrWhiteSpace(Setup.MerchantName))
            {
                PaymentFields.Add(new PaymentField(PaymentFieldType.MerchantName)
                {
                    Value = Setup.MerchantName
                });
            }
            // Currency ids start at 2 in the Currency enum, so 0 means no currency was configured
            // and the field is left out.
            if (Setup.CurrencyId > 0)
            {
                PaymentFields.Add(new PaymentField(PaymentFieldType.Currency)
                {
                    Value = ((Currency) Setup.CurrencyId).ToString()
                });
            }

            DefaultTip = TipOption.TwelvePointFivePercent;

            // The default code is a Restaurant code even though the parameterless constructor
            // passes Invoice, because the type argument is not used here.
            Type = DaldefenCodeType.Restaurant;

            BillItems = new List<BillItem>();
        }

        /// <summary>
        /// Used to initialize the DaldefenCode.
        /// </summary>
        public static DaldefenCode Parse(string input)
        {             
            // A version must be decided before deserializing because version 5 strings take the
            // encrypted path.
            var version = 2; // Codes without a version in the url are treated as version 2
            // Parse the version from the url
            var urlPatternMatch = Regex.Match(input, @"http:\/\/([\d]+)\.scan\.example");
            if (urlPatternMatch.Success)
            {
                // int.Parse throws on digits beyond Int32 range, so a scanned string with an
                // overlong version fails here.
                version = int.Parse(urlPatternMatch.Groups[1].Value);
            }

            if (version == 5)
            {
                var code = Serialization.DeserializeEncryptedCode(input);
                code.Version = version;
                return code;
            }
            else
            {
                var code = Serialization.DeserializeDaldefenCode(input);
                code.Version = version;
                return code;
            }
                        
        }

        /// <summary>
        /// Used to re-init the POS reference before serialization.
        /// </summary>
        private void ResetPosReference()
        {
            // Does nothing if the POS reference field was removed or never added.
            if (PaymentFields.Find(x=> x.Type == PaymentFieldType.PointofSaleUniqueReference) != null)
            {
                PaymentFields.Find(x => x.Type == PaymentFieldType.PointofSaleUniqueReference).Value = Utils.CreatePosReference();
            }
        }

        /// <summary>
        /// Sets a DaldefenCode field to a given state and value. Used internally for bill amount, reference and posReference.
        /// </summary>
        private void SetFieldValue(PaymentFieldType type, string value)
        {
            // Adds the field on first use so setters work on codes that lack it.
            if (PaymentFields.All(x => x.Type != type))
            {
                PaymentFields.Add(new PaymentField(type));
            }

            PaymentFields.Find(x => x.Type == type).Value = value;
        }

        /// <summary>
        /// Gets the value of a DaldefenCode field. Used internally for bill amount, reference and posReference properties.
        /// </summary>
        private string GetFieldValue(PaymentFieldType type)
        {
            // A missing field reads as an empty string, never null.
            if (PaymentFields.FindIndex(x => x.Type == type) == -1) return string.Empty;

            return  PaymentFields.Find(x => x.Type == type).Value;            
        }

        /// <summary>
        /// Gets or sets the Bill Amount for this Daldefen Code.
        /// </summary>
        public decimal BillAmount
        {
            get
            {
                decimal amount;
                // Throws if there is no Amount field. A failed parse leaves the amount at 0; only
                // a decimal point is allowed, so "-5" or "1,000" read as 0.
                decimal.TryParse(PaymentFields.Find(x => x.Type == PaymentFieldType.Amount).Value,
                    NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out amount);
                return amount;
            }
            set
            {
                Guard.ArgumentNotLessThanZero(value, "Bill Amount");
                // The "#.##" format rounds to two decimals and drops leading zeros: 12.345 becomes
                // "12.35", 0.5 becomes ".5" and 0 becomes "". The comma replacement handles
                // cultures whose decimal separator is a comma.
                SetFieldValue(PaymentFieldType.Amount, value.ToString("#.##").Replace(",", "."));
            }
        }

        /// <summary>
        /// Gets or sets if the customer can edit the amount on the Capture Screen.
        /// </summary>
        public bool ReadOnlyAmount
        {
            get
            {
                var amountField = PaymentFields.Find(x=> x.Type == PaymentFieldType.Amount);
                return amountField != null && amountField.State == PaymentFieldState.ReadOnly;
            }
            set
            {
                var field = PaymentFields.Find(x=> x.Type == PaymentFieldType.Amount);
                // Does nothing when there is no Amount field.
                if (field != null) field.State = value ? PaymentFieldState.ReadOnly : PaymentFieldState.Normal;
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the Tip Option on a Restaurant Daldefen Code.
        /// </summary>
        public bool ShowTip
        {
            get
            {
                return PaymentFields.Any(x=> x.Type == PaymentFieldType.Tip);
            }
            set
            {
                if (value)
                {
                    // An existing Tip field keeps its value, so changing DefaultTip after ShowTip
                    // is true has no effect on it.
                    if (PaymentFields.All(x => x.Type != PaymentFieldType.Tip))
                    {
                        // The tip is stored as the numeric TipOption value, e.g.
                        // TwelvePointFivePercent is written as "279".
                        SetFieldValue(PaymentFieldType.Tip,((int)DefaultTip).ToString());
                    }
                }
                else
                {
                    PaymentFields.RemoveAll((x) => x.Type == PaymentFieldType.Tip);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Invoice Reference for this Daldefen Code.
        /// </summary>
        public string Reference
        {
            get { return GetFieldValue(PaymentFieldType.Reference); }
            set
            {
                // A null or blank value removes the reference rather than storing an empty one.
                if (string.IsNullOrWhiteSpace(value))
                {
                    PaymentFields.RemoveAll((x) => x.Type == PaymentFieldType.Reference);
                    return;
                }
                if (PaymentFields.All(x => x.Type != PaymentFieldType.Reference))
                {
                    // A new reference field is created hidden; an existing field keeps whatever
                    // state it has.
                    PaymentFields.Add(new PaymentField(PaymentFieldType.Reference)
                    {
                        State = PaymentFieldState.Hidden
                    });
                }

                SetFieldValue(PaymentFieldType.Reference, value);
            }
        }

        /// <summary>
        /// Gets or sets the unique reference for the personal point of sale.
        /// <remarks>When setting this property, the value cannot match any exising value and can contain up to 24 alphanumeric characters</remarks>
        /// </summary>
        public string PosReference
        {
            get { return GetFieldValue(PaymentFieldType.PointofSaleUniqueReference); }
            set
            {
                // A null or blank value is ignored, leaving the current reference in place.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // An invalid value fails the guard before any state changes.
                    Guard.IsTrue(Daldefen.Common.Utility.PosReference.Validate(value), "Pos Reference Validation");                    
                    _customPosReference = true;
                    // Throws if the POS reference field is absent, such as on a code built without
                    // defaults.
                    PaymentFields.Find(x=>x.Type == PaymentFieldType.PointofSaleUniqueReference).Value = value;
                }                
            }
        }

        /// <summary>
        /// Gets or sets if consumer will see a Split Bill option.
        /// </summary>
        public bool SplitBill
        {
            get { return PaymentFields.Any(x=> x.Type == PaymentFieldType.SplitBill); }
            set
            {
                if (value)
                {
                    if (PaymentFields.All(x => x.Type != PaymentFieldType.SplitBill))
                    {
                        PaymentFields.Add(new PaymentField(PaymentFieldType.SplitBill));
                    }
                }
                else
                {
                    PaymentFields.RemoveAll((x) => x.Type == PaymentFieldType.SplitBill);
                }
            }
        }
               

        /// <summary>
        /// Every value is read from Setup on each access, so all codes show the latest merchant
        /// configuration, not the one in force when the code was made.
        /// </summary>
        public class DaldefenMerchantDetails
        {
            

            /// <summary>
            /// The pos merchant Id.
            /// </summary>
            public long MerchantId
            {
                get { return Setup.MerchantId; }
            }

            /// <summary>
            /// The merchant site Id.
            /// </summary>
            public long SiteId
            {
                get { return Setup.SiteId; }
            }

            /// <summary>
            /// Defines what currency the payment is to occur in
            /// </summary>
            public Currency Currency
            {
                get { return (Currency)Setup.CurrencyId; }
            }

            /// <summary>
            /// The name/title of the merchant
            /// </summary>
            public string Name { get { return  Setup.MerchantName; } }
        }

        /// <summary>
        /// Initializes the merchant configuration used when creating Daldefen Codes.
        /// </summary>
        /// <param name="merchantId">Merchant Id</param>
        /// <param name="merchantSiteId">Merchant Site Id</param>
        /// <param name="currency">Currency of the payments</param>
        /// <param name="merchantName">The merchant name that Daldefen should display alongside the QR Code - Optional</param>
        public static void Initialize(int merchantId, int merchantSiteId, Currency currency, string merchantName)
        {
            // The two Guid settings are passed as empty Guids.
            Setup.Initialize(merchantId, merchantSiteId, default(Guid), default(Guid), (int)currency, merchantName);
        }
        

        /// <summary>
        /// Converts the Daldefen Code Instance to its raw string value
        /// </summary>
        public override string ToString()
        {
            // A fresh reference is written unless the caller set one that is not blank, so two
            // calls on the same code can give different strings.
            if (!_customPosReference || string.IsNullOrWhiteSpace(PosReference))
            {
                ResetPosReference();
            }
            return Serialization.Serialize(this);
        }

        /// <summary>
        /// Converts the Daldefen Code Instance to its raw string value including the bill items
        /// </summary>
        public string ToStringWithBillItems()
        {
            if (!_customPosReference || string.IsNullOrWhiteSpace(PosReference))
            {
                ResetPosReference();
            }
            // Throws when BillItems is null, such as on a code built without defaults.
            return Serialization.SerializeWithBillItems(this, BillItems.ToArray());
        }

        /// <summary>
        /// Converts the Daldefen Code Instance to its encrypted format.
        /// <remarks>This method should only be used with Enterprise accounts due to the support access that is required to decrypt.</remarks>
        /// </summary>
        public string ToString(int encryptionIdentifier, string key)
        {
            if (!_customPosReference || string.IsNullOrWhiteSpace(PosReference))
            {
                ResetPosReference();
            }
            return Serialization.Serialize(this, encryptionIdentifier, key);
        }

        /// <summary>
        /// Creates a QR Code Image of the Daldefen Code.
        /// </summary>
        public Image ToImage(int size=300)
        {
            // Serializes through ToString, so the POS reference may be renewed by this call as
            // well.
            return QrCode.GenerateImage(ToString(), size);
        }

        /// <summary>
        /// Add a custom managed field for daldefen code
        /// </summary>
        public void AddCustomField(string label, string value, PaymentFieldState state)
        {
            // Custom fields are appended without a duplicate check, so the same label can appear
            // more than once.
            PaymentFields.Add(new PaymentField(PaymentFieldType.Custom) { State = state, Value = value, CustomText = label});
        }
    }
}
