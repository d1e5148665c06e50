using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using SiteUtils;
using SharedFunctions;
namespace LANREVO
{
    /// <summary>
    /// Class provides guest registration form handling (i.e. real customer filled our the form and submits it to the system)
    /// </summary>
    [Serializable]
    public class GuestRegistration
    {
        /// <summary>
        /// Guest registration can have many fields relations like
        /// (1,Arrival, "01.04.2018", null,null,null,null) for Arrival of type Date
        /// (2,Time, "10","30",null,null,null) for Arrival Time of type Time (hour, minutes)
        /// (7,Name,"Jane","Doe",null,null,null) for Name of type String (firstname, lastname)
        /// 
        /// <seealso cref="eGuestRegFields"> Table which stores all of fields</seealso>
        /// </summary>
        [Serializable]
        public struct Field
        {
            /// <summary>
            /// Database key of eGuestRegFields
            /// </summary>
            public int FieldID;
            /// <summary>
            /// Value for the field (i.e. for Field with FieldID 4 the value could be "true" and indicated that the guest wants the service Breakfast service)
            /// </summary>
            public string Value;
            /// <summary>
            /// If the field has more than one value, the value goes into this field. (i.e FiledID 2, Time, consists of hour and mintes, so   Value would be hour and Value1 minutes)
            /// </summary>
            public string Value1;
            /// <summary>
            /// Same as <see cref="Field.Value1"/>
            /// </summary>
            public string Value2;
            /// <summary>
            /// Same as <see cref="Field.Value1"/>
            /// </summary>
            public string Value3;
            /// <summary>
            /// Same as <see cref="Field.Value1"/>
            /// </summary>
            public string Value4;
        }

        /// <summary>
        /// Represents a product for the prebill section of the guest registration form (i.e. 2 Beer at 5.90$, product "Beer", MaxQty 2, UnitPrice 5.90)
        /// </summary>
        [Serializable]
        public struct Product
        {
            /// <summary>
            /// Product which the guest wants to go into the prebill.
            /// </summary>
            public int ProductID;
            /// <summary>
            /// Quantity of the products the guest wants to pre-book.
            /// </summary>
            public int Qty;
            /// <summary>
            /// Unit Price shown to the guest.
            /// </summary>
            public decimal UnitPrice;
            /// <summary>
            /// TRUE if the product should be charged daily, otherwise FALSE
            /// </summary>
            public bool ChargeDaily;
            
            
        }
        /// <summary>
        /// CTOR for <see cref="GuestRegistration"/>
        /// </summary>
        public GuestRegistration()
        { }
        /// <summary>
        /// Represents a real guest registration form the guest filled out an sent to the system.
        /// </summary>
        [Serializable]
        public struct GuestRegistrationForm
        {
            /// <summary>
            /// VenueID <see cref="eVenue.VenueID"/> of the property
            /// </summary>
            public int VenueID { get; set; }
            /// <summary>
            /// Database ID <see cref="eReservation.ReservationID"/> of the reservation.
            /// </summary>
            public int ReservationID { get; set; }
            /// <summary>
            /// Signature of the person (MANDATORY !) the file should reflect that.
            /// </summary>
            public string Signature { get; set; }
            /// <summary>
            /// List of all fields gathered during the filling out / sending in of the guest registration menu
            /// </summary>
            public List<Field> Fields { get; set; }
            /// <summary>
            /// List of all products pre-billed from the guest during the filling out /sending in of the guest registration from
            /// </summary>
            public List<Product> Products { get; set; }
        }
        /// <summary>
        /// Saves the guest registration form (<see cref="GuestRegistrationForm"/> in the system
        /// The pre-billed products are added to the reservation
        /// </summary>
        /// <param name="pRegForm"></param>
        /// <returns>TRUE if the guest registration forms was saved and loading. If and error occured (i.e SQL), FALSE will be returned</returns>
        public static bool SaveGuestRegistrationForm (GuestRegistrationForm pRegForm)
        {
            // Products are added to the reservation only after the form fields were stored.
            bool retVal = saveFields(pRegForm);
            if (retVal)
                saveProducts(pRegForm);
            return retVal;
        }
        private static bool saveFields(GuestRegistrationForm pRegForm)
        {
            bool retVal = false;
            string lSQL = string.Empty;
            bool blnAtLeastOne = false;
            SqlConnection thisConnection = SdlDB.newConnection();
            try
            {
                // Any earlier form for this reservation is deleted before the input is checked, so
                // resubmitting replaces it, and an invalid resubmission leaves none.
                GuestRegistrationSetup.ExecuteSQLStr("DELETE FROM eGuestRegForms WHERE VenueID=" + pRegForm.VenueID
                    + " AND ReservationID=" + pRegForm.ReservationID);
                if (pRegForm.Fields.Count <= 0 || pRegForm.VenueID <= 0 || pRegForm.ReservationID <= 0)
                    return retVal;
                lSQL = "INSERT INTO eGuestRegForms (VenueID, ReservationID, FieldID, Value, Value1, Value2, Value3, Value4) ";
                thisConnection.Open();
                foreach(Field f in pRegForm.Fields)
                {
                    // A field whose Value is empty is dropped even if Value1 to Value4 are filled.
                    if (f.FieldID > 0 && !string.IsNullOrEmpty(f.Value))
                    {
                        blnAtLeastOne = true;
                        lSQL += " SELECT "
                            + pRegForm.VenueID +","
                            + pRegForm.ReservationID + ","
                            + f.FieldID + ","
                            + SdlDB.setString(f.Value,true) + ","
                            + SdlDB.setString(f.Value1, true) + ","
                            + SdlDB.setString(f.Value2, true) + ","
                            + SdlDB.setString(f.Value3, true) + ","
                            + SdlDB.setString(f.Value4, true)
                        + " UNION ALL ";
                    }
                }
                if (!blnAtLeastOne)
                    return retVal;
                // This cuts the trailing UNION ALL off the last branch before the batch insert
                // runs.
                lSQL = lSQL.Substring(0, lSQL.Length - 10);
                SqlCommand cmd = new SqlCommand(lSQL, thisConnection);
                retVal = cmd.ExecuteNonQuery() > 0;
            }
            catch (Exception e)
            {
                SdlDB.WriteLog(e, pRegForm.VenueID, SdlDB.LogType.System);
                throw new Exception("Could not Save Guest Registration Fields for VenueID:" + pRegForm.VenueID.ToString(), e);
            }
            finally
            {
                if (thisConnection.State == System.Data.ConnectionState.Open)
                    thisConnection.Close();
            }
            return retVal;
        }
        private static bool saveProducts (GuestRegistrationForm pRegForm)
        {
            bool retVal = false;
            if (pRegForm.Products.Count <= 0)
                return retVal;
            SqlConnection thisConnection = SdlDB.newConnection();
            try
            {
                GuestRegistrationSetup setup = new GuestRegistrationSetup();
                // The venue setup is reloaded so that only products offered there are accepted,
                // and the price is taken from the setup, not from the form.
                setup.LoadRegistrationSetup(pRegForm.VenueID);
                foreach (Product p in pRegForm.Products)
                {
                    if (p.ProductID > 0 && pRegForm.VenueID > 0 && pRegForm.ReservationID > 0)
                    {
                        int productID = p.ProductID;
                        int idx = setup.Products.FindIndex(I => I.ProductID == productID);
                        if (idx < 0)
                            continue;
                        GuestRegistrationSetup.ProductInfo info = setup.Products[idx];
                        // A MaxQty of 0 or less means there is no limit. For example, with MaxQty
                        // 2, a Qty of 3 is skipped and a Qty of 2 is saved.
                        if (p.Qty < 0 || (info.MaxQty > 0 && p.Qty > info.MaxQty))
                            continue;
                        GuesobleNorAccount.SaveProduct(
                            new GuesobleNorAccount.ParametersStruct()
                            {
                                lo = pRegForm.VenueID,
                                resid = pRegForm.ReservationID,
                                contid = -1
                            },
                            p.ProductID, p.Qty, p.ChargeDaily, info.UnitPrice);
                    }
                }
            }
            catch (Exception e)
            {
                SdlDB.WriteLog(e, pRegForm.VenueID, SdlDB.LogType.System);
                throw new Exception("Could not Save Guest Registration Product for VenueID:" + pRegForm.VenueID.ToString(), e);
            }
            finally
            {
                if (thisConnection.State == System.Data.ConnectionState.Open)
                    thisConnection.Close();
            }
            return retVal;
        }
        /// <summary>
        /// Downloads all guest registration forms which are in the system for a specific property (i.e. VenueID)
        /// </summary>
        /// <param name="pVenueID"> <see cref="eVenue.VenueID"/> of a property</param>
        /// <returns></returns>
        public static List<GuestRegistrationForm>DownloadForms(int pVenueID)
        {
            SqlDataReader rd;
            SqlConnection myConnection = SdlDB.newConnection();
            List<GuestRegistrationForm> forms = new List<GuestRegistrationForm>();
            try
            {
                SqlCommand cmd = new SqlCommand("SELECT ReservationID, FieldID, Value, Value1, Value2, Value3, Value4 "
                    + "FROM eGuestRegForms (NOLOCK) WHERE VenueID="+pVenueID+" ORDER BY ReservationID", myConnection);
                myConnection.Open();
                rd = cmd.ExecuteReader();
                if (rd.HasRows)
                {
                    int resID = -1;
                    GuestRegistrationForm f = new GuestRegistrationForm();
                    f.Fields = new List<Field>();
                    Field field = new Field()
                    {
                        FieldID = -1,
                        Value = string.Empty
                    };
                    while(rd.Read())
                    {
                        resID = SdlDB.SQLGetId(rd,0);
                        field.FieldID = SdlDB.SQLGetId(rd,1);
                        field.Value = SdlDB.SQLGetString(rd,2);
                        field.Value1 = SdlDB.SQLGetString(rd, 3);
                        field.Value2 = SdlDB.SQLGetString(rd, 4);
                        field.Value3 = SdlDB.SQLGetString(rd, 5);
                        field.Value4 = SdlDB.SQLGetString(rd, 6);
                        // Rows are ordered by ReservationID, so a new form is appended only when
                        // the reservation changes, and the last form in the list is always the
                        // current one.
                        if (forms.FindIndex(I => I.ReservationID == resID) < 0)
                        {
                            f = new GuestRegistrationForm();
                            f.VenueID = pVenueID;
                            f.ReservationID = resID;
                            f.Fields = new List<Field>();
                            forms.Add(f);
                        }
                        // Field is a struct, so each Add stores a copy of the values read for this
                        // row.
                        forms[forms.Count - 1].Fields.Add(field);
                    }
                }
            }
            catch (Exception error)
            {
                myConnection.Close();
                throw new Exception(error.Message, error.InnerException);
            }
            finally
            {
                if (myConnection.State == System.Data.ConnectionState.Open)
                    myConnection.Close();
            }
            return forms;
        }
        /// <summary>
        /// Removes the guest registration form for a reservation at  a property (i.e. VenueID)
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <param name="pResID"><see cref="eReservation.ReservationID"/> </param>
        /// <returns></returns>
        public static bool RemoveGuestRegistrationForm(int pVenueID, int pResID)
        {
            return GuestRegistrationSetup.ExecuteSQLStr("DELETE FROM eGuestRegForms WHERE VenueID="
                + pVenueID +" AND ReservationID="
                + pResID);
        }
    }
}
