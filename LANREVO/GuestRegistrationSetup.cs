/*
 * Loads and saves a property's guest registration setup: the field list, the pre-billed product
 * list, and the header and footer text. LoadRegistrationSetup fills the instance from the template
 * table joined with the venue's custom rows, then loads products and the header/footer.
 * SaveSetupInfo writes the data back: it replaces custom fields and products by
 * delete-then-insert, and inserts or updates the header/footer. Every load and save step opens and
 * closes its own SqlConnection, and the private ones log errors through SdlDB.WriteLog before
 * rethrowing them wrapped. ExecuteSQLStr is the shared statement runner, also used by
 * GuestRegistration for its deletes.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using SiteUtils;
using SharedFunctions;
using LANREVO;
namespace LANREVO
{
    /// <summary>
    /// Class handles guest registration form setup functions
    /// </summary>
    [Serializable]
    public class GuestRegistrationSetup
    {
        /// <summary>
        /// Represents a field of the guest registration form, storing values of the Template table
        /// </summary>
        [Serializable]
        public struct FieldInfo
        {
            /// <summary>
            /// Database field ID of eGuestRegTemplate
            /// </summary>
            public int FieldID;
            /// <summary>
            /// Show/Hide field on the registration form
            /// </summary>
            public bool Display;
            /// <summary>
            /// TRUE if the information is required, default is FALSE
            /// </summary>
            public bool Enforce;
            /// <summary>
            /// Label displayed on the online registration form, default is <see cref="eGuestRegTemplate.DefaultDisplayText"/>
            /// </summary>
            public string DisplayText;
            /// <summary>
            /// This value is not saved when a SaveHandler is set. This value saves where the field is saved. (i.e. Guest, Contact, etc.)
            /// </summary>
            public string WhereSaved;
        }

        /// <summary>
        /// Holds the header and the footer of the guest registration form
        /// </summary>
        [Serializable]
        public struct HeadFoot
        {
            /// <summary>
            /// Text inserted on top of the guest registration form
            /// </summary>
            public string Header;
            /// <summary>
            /// Text inserted at the bottom of the guest registration form
            /// </summary>
            public string Footer;
        }
        /// <summary>
        /// Holds the product information for extras pre-billing
        /// </summary>
        [Serializable]
        public struct ProductInfo
        {
            /// <summary>
            /// ID of the product
            /// </summary>
            public int ProductID;
            /// <summary>
            /// Name of the product displayed in the guest registration.
            /// </summary>
            public string Name;
            /// <summary>
            /// Maximum quantity which can be ordered.
            /// </summary>
            public int MaxQty;
            /// <summary>
            /// Unit Price per unit.
            /// </summary>
            public decimal UnitPrice;
        }
        /// <summary>
        /// VenueID of the property
        /// </summary>
        public int VenueID { get; set; }
        /// <summary>
        /// List of custom fields used in the guest registration setup for the property (i.e. VenueID)
        /// </summary>
        public List<FieldInfo>Fields { get; set; }
        /// <summary>
        /// List of pre-belled products for the guest registration met
        /// </summary>
        public List<ProductInfo> Products { get; set; }
        /// <summary>
        /// Header and footer text displayed on the guest registration form
        /// </summary>
        public HeadFoot HeaderAndFooter { get; set; }
        /// <summary>
        /// CTOR for <see cref="GuestRegistrationSetup"/>
        /// </summary>
        public GuestRegistrationSetup()
        {
            // VenueID -1 marks an instance that has not been loaded, and SaveSetupInfo refuses any
            // VenueID of zero or less. The lists start empty because the load methods only Add to
            // them.
            VenueID = -1;
            Fields = new List<FieldInfo>();
            Products = new List<ProductInfo>();
            HeaderAndFooter = new HeadFoot();
        }
        /// <summary>
        /// Load guest registration setup for a property (i.e. VenueID)
        /// </summary>
        /// <param name="pVenueID"><see cref="GuestRegistrationSetup.VenueID"/></param>
        /// <returns></returns>
        public bool LoadRegistrationSetup(int pVenueID)
        {
            // Only a positive id is stored and loaded. For zero or a negative id, VenueID keeps
            // its previous value and false is returned without touching the database.
            if (pVenueID > 0)
            {
                VenueID = pVenueID;
                return loadRegistrationSetup(pVenueID);
            }
            return false;
        }
        private bool loadRegistrationSetup(int pVenueID)
        {
            bool retVal = false;
            // Relies on VenueID having been set by LoadRegistrationSetup, while the query itself
            // is built from pVenueID.
            if (VenueID <= 0)
                return retVal;
            SqlDataReader iRd;
            SqlConnection thisConnection = SdlDB.newConnection();
            try
            {
                // The LEFT JOIN starts from the template, so every template field comes back even
                // when the venue has no custom row. In that case Display and Enforce are DBNull
                // and ISNULL falls back to the template's DisplayText. Example: template field 3
                // with no custom row for venue 12 loads with Display false, Enforce false and the
                // template text.
                SqlCommand cmd = new SqlCommand(
                    "SELECT Template.FieldID, Custom.Display, Custom.Enforce, "
                    + "ISNULL(Custom.DisplayText, Template.DisplayText), Template.WhereSavedText "
                    + " FROM eGuestRegTemplate AS Template "
                    + " LEFT JOIN eGuestRegCustomFields AS Custom ON Custom.FieldID=Template.FieldID AND Custom.VenueID="
                    + pVenueID.ToString()
                    + " ORDER BY Template.FieldID",
                    thisConnection);
                thisConnection.Open();
                iRd = cmd.ExecuteReader();
                // retVal becomes true as soon as the template has any rows, even if every row is
                // skipped by the id check below. That true is what triggers loading products and
                // the header/footer afterwards.
                if (iRd.HasRows)
                {
                    retVal = true;
                    while (iRd.Read())
                    {
                        // Rows whose first column SQLGetId does not read as a positive id are
                        // skipped.
                        if (SdlDB.SQLGetId(iRd, 0) > 0)
                        {
                            FieldInfo fd = new FieldInfo();
                            fd.FieldID = SdlDB.SQLGetId(iRd, 0);
                            // A missing custom row (DBNull) reads as false, so such a field loads
                            // with Display and Enforce both false.
                            fd.Display = !iRd.IsDBNull(1) && iRd.GetBoolean(1);
                            fd.Enforce = !iRd.IsDBNull(2) && iRd.GetBoolean(2);
                            fd.DisplayText = SdlDB.SQLGetString(iRd, 3);
                            fd.WhereSaved = SdlDB.SQLGetString(iRd, 4);
                            // Fields is appended to and is not cleared here.
                            Fields.Add(fd);
                        }
                    }
                }
                iRd.Close();
            }
            catch (Exception e)
            {
                // The error is logged against the venue and rethrown wrapped with the venue id, so
                // callers get an exception rather than a false return.
                SdlDB.WriteLog(e, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load Guest Registration Setup for VenueID:" + pVenueID.ToString(), e);
            }
            finally
            {
                if (thisConnection.State == System.Data.ConnectionState.Open)
                    thisConnection.Close();
            }
            // Products and the header/footer are loaded only when the template query returned
            // rows, and only after the first connection is closed. Each of these loads opens its
            // own connection, and the product loader's return value is not used.
            if(retVal)
            {
                loadRegistrationProducts(pVenueID);
                loadHeaderAndFooter(pVenueID);
            }
            return retVal;
        }
        private void loadHeaderAndFooter(int pVenueID)
        {
            SqlDataReader iRd;
            SqlConnection thisConnection = SdlDB.newConnection();
            try
            {
                SqlCommand cmd = new SqlCommand(
                    "SELECT Header, Footer "
                    + "FROM eGuestRegHeaderFooter WHERE VenueID="
                    + pVenueID.ToString(),
                    thisConnection);
                thisConnection.Open();
                iRd = cmd.ExecuteReader();
                if (iRd.HasRows)
                {
                    while (iRd.Read())
                    {
                        HeaderAndFooter = new HeadFoot()
                        {
                            Header = SdlDB.SQLGetString(iRd, 0),
                            Footer = SdlDB.SQLGetString(iRd, 1),
                        };
                        // Only the first row is used, because the break leaves the loop after
                        // assigning it. With no row for the venue, HeaderAndFooter stays the empty
                        // struct from the constructor, with null Header and Footer.
                        break;
                    }
                }
                iRd.Close();
            }
            catch (Exception e)
            {
                SdlDB.WriteLog(e, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load HeaderAndFooter for VenueID:" + pVenueID.ToString(), e);
            }
            finally
            {
                if (thisConnection.State == System.Data.ConnectionState.Open)
                    thisConnection.Close();
            }
        }
        private bool loadRegistrationProducts(int pVenueID)
        {
            bool retVal = false;
            SqlDataReader iRd;
            SqlConnection thisConnection = SdlDB.newConnection();
            try
            {
                SqlCommand cmd = new SqlCommand(
                    "SELECT ProductID, Name, MaxQty, UnitPrice "
                    + "FROM eGuestRegProducts WHERE VenueID=" + pVenueID.ToString(),
                    thisConnection);
                thisConnection.Open();
                iRd = cmd.ExecuteReader();
                if (iRd.HasRows)
                {
                    retVal = true;
                    while (iRd.Read())
                    {
                        // MaxQty is read with SQLGetId like an id. GuestRegistration.saveProducts
                        // looks products up here by ProductID, treats a MaxQty of zero or less as
                        // no limit, and charges this UnitPrice rather than the one sent with the
                        // form.
                        ProductInfo p = new ProductInfo()
                        {
                            ProductID = SdlDB.SQLGetId(iRd, 0),
                            Name = SdlDB.SQLGetString(iRd, 1),
                            MaxQty = SdlDB.SQLGetId(iRd, 2),
                            UnitPrice = SdlDB.SQLGetDecimal(iRd, 3),
                        };
                        Products.Add(p);
                    }
                }
                iRd.Close();
            }
            catch (Exception e)
            {
                SdlDB.WriteLog(e, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load Registration Products for VenueID:" + pVenueID.ToString(), e);
            }
            finally
            {
                if (thisConnection.State == System.Data.ConnectionState.Open)
                    thisConnection.Close();
            }
            return retVal;
        }
        /// <summary>
        /// Save all of the setup info (e.g. Fields, PreBill, HeaderAndFooter) for a property
        /// </summary>
        /// <returns>
        ///     TRUE if everything has been saved without any SQL errors, otherwise FALSE
        /// </returns>
        public bool SaveSetupInfo()
        {
            bool retVal = false;
            if (VenueID <= 0)
            {
                SdlDB.WriteLog("GuestRegistrationSetup.SaveSetupInfo() - VenueID not Set !", VenueID, SdlDB.LogType.System, false);
                return retVal;
            }

            // Products and the header/footer are saved only when saveFields returns true, and
            // their own results are ignored, so the return value reflects only the fields. An
            // empty Fields list makes saveFields return false, so nothing else is written.
            if ((retVal = saveFields()))
            {
                saveProducts();
                saveHeaderAndFooter();
            }
            return retVal;
        }
        private bool saveFields()
        {
            bool retVal = false;
            // Returns before the DELETE, so an empty Fields list leaves the venue's stored custom
            // fields as they are.
            if (Fields.Count <= 0)
                return retVal;
            string lSQL = string.Empty;
            bool blnAtLeastOne = false;
            SqlConnection thisConnection = SdlDB.newConnection();
            try
            {
                // Existing custom rows for the venue are removed through ExecuteSQLStr, on its own
                // connection, before the insert statement is built and run.
                ExecuteSQLStr("DELETE FROM eGuestRegCustomFields WHERE VenueID=" + VenueID);
                // All rows go into one statement of the form INSERT INTO ... SELECT row1 UNION ALL
                // SELECT row2, so the whole list is inserted by a single command.
                lSQL = "INSERT INTO eGuestRegCustomFields (FieldID, VenueID, Display, Enforce, DisplayText) ";
                foreach (FieldInfo f in Fields)
                {
                    if (f.FieldID > 0 && VenueID > 0)
                    {
                        blnAtLeastOne = true;
                        // Each kept field appends " SELECT id,venue,display,enforce,text UNION ALL
                        // ", with values formatted by the SdlDB helpers. Fields with FieldID zero
                        // or less are left out.
                        lSQL += " SELECT "
                            + f.FieldID + ","
                            + SdlDB.SQLSetIdParm(VenueID) + ","
                            + SdlDB.SQLBoolean(f.Display) + ","
                            + SdlDB.SQLBoolean(f.Enforce) + ","
                            + SdlDB.setString(f.DisplayText, true)
                        + " UNION ALL ";
                    }
                }
                // If every field was skipped, no insert runs and false is returned, though the
                // DELETE above has already run.
                if (!blnAtLeastOne)
                    return retVal;
                // Drops the last ten characters, "UNION ALL ", from the trailing separator. For
                // example, "SELECT a UNION ALL SELECT b UNION ALL " ends as "SELECT a UNION ALL
                // SELECT b " with one space left.
                lSQL = lSQL.Substring(0, lSQL.Length - 10);
                SqlCommand cmd = new SqlCommand(lSQL, thisConnection);
                thisConnection.Open();
                // True when the insert reports at least one affected row.
                retVal = cmd.ExecuteNonQuery() > 0;
                thisConnection.Close();
            }
            catch (Exception e)
            {
                SdlDB.WriteLog(e, VenueID, SdlDB.LogType.System);
                throw new Exception("Could not Save Guest Registration Setup for VenueID:" + VenueID.ToString(), e);
            }
            finally
            {
                if (thisConnection.State == System.Data.ConnectionState.Open)
                    thisConnection.Close();
            }
            return retVal;
        }
        private bool saveProducts()
        {
            bool retVal = false;
            string lSQL;
            bool blnAtLeastOne = false;
            SqlConnection thisConnection = SdlDB.newConnection();
            try
            {
                // Unlike saveFields, the delete runs before the empty check, so saving an empty
                // Products list clears the venue's products and returns false.
                ExecuteSQLStr("DELETE FROM eGuestRegProducts WHERE VenueID=" + VenueID);
                if (Products.Count <= 0)
                    return retVal;
                lSQL = "INSERT INTO eGuestRegProducts (ProductID, Name, MaxQty, UnitPrice, VenueID) ";
                for (int i = 0; i < Products.Count; i++)
                {
                    if (Products[i].ProductID > 0 && VenueID > 0)
                    {
                        blnAtLeastOne = true;
                        // UnitPrice is sent as a parameter named with the list index i, so skipped
                        // products leave gaps in the names. Example: ProductIDs 5, 0, 7 give
                        // placeholders @UnitPrice0 and @UnitPrice2. Name goes through setString
                        // and VenueID is concatenated directly.
                        lSQL += " SELECT "
                            + Products[i].ProductID + ","
                            + SdlDB.setString(Products[i].Name, false) + ","
                            + Products[i].MaxQty + ","
                            + "@UnitPrice" + i + ","
                            + VenueID
                        + " UNION ALL ";
                    }
                }
                if (!blnAtLeastOne)
                    return retVal;
                lSQL = lSQL.Substring(0, lSQL.Length - 10);
                SqlCommand cmd = new SqlCommand(lSQL, thisConnection);
                // Repeats the first loop's condition so that each @UnitPrice placeholder in the
                // text gets exactly one Money parameter. The two conditions must stay identical,
                // or a placeholder is left without a value.
                for (int i = 0; i < Products.Count; i++)
                {
                    if (Products[i].ProductID > 0 && VenueID > 0)
                        cmd.Parameters.Add("@UnitPrice" + i, System.Data.SqlDbType.Money).Value = Products[i].UnitPrice;
                }

                thisConnection.Open();
                retVal = cmd.ExecuteNonQuery() > 0;
                thisConnection.Close();
            }
            catch (Exception e)
            {
                SdlDB.WriteLog(e, VenueID, SdlDB.LogType.System);
                throw new Exception("Could not Save Guest Registration Products for VenueID:" + VenueID.ToString(), e);
            }
            finally
            {
                if (thisConnection.State == System.Data.ConnectionState.Open)
                    thisConnection.Close();
            }
            return retVal;
        }
        private bool saveHeaderAndFooter()
        {
            bool retVal = false;
            string iSQL;
            SqlConnection thisConnection = SdlDB.newConnection();
            try
            {
                // The venue's row count chooses between INSERT and UPDATE, keeping at most one
                // header/footer row per venue. The same three parameters serve both statements.
                if (SdlDB.countRows("eGuestRegHeaderFooter", "WHERE VenueID=" + VenueID.ToString(), thisConnection) <= 0)
                {
                    iSQL = "INSERT INTO eGuestRegHeaderFooter (VenueID, Header, Footer) VALUES (  @VenueID,@Header,@Footer)";
                }
                else
                {
                    iSQL = "UPDATE eGuestRegHeaderFooter SET Header=@Header, Footer=@Footer WHERE VenueID=@VenueID";
                }
                SqlCommand cmd = new SqlCommand(iSQL, thisConnection);
                // The cast to object lets ?? fall back to DBNull.Value, so a null Header or Footer
                // is stored as SQL NULL. A plain null parameter value would be treated as not
                // supplied.
                cmd.Parameters.Add("@Header", System.Data.SqlDbType.Text).Value = (object)HeaderAndFooter.Header ?? DBNull.Value;
                cmd.Parameters.Add("@Footer", System.Data.SqlDbType.Text).Value = (object)HeaderAndFooter.Footer ?? DBNull.Value;
                cmd.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = VenueID;
                thisConnection.Open();
                retVal = cmd.ExecuteNonQuery() > 0;
                thisConnection.Close();
            }
            catch (Exception e)
            {
                SdlDB.WriteLog(e, VenueID, SdlDB.LogType.System);
                throw new Exception("Could not save Header,Footer for VenueID:" + VenueID.ToString(), e);
            }
            finally
            {
                if (thisConnection.State == System.Data.ConnectionState.Open)
                    thisConnection.Close();
            }
            return retVal;
        }
        /// <summary>
        /// Executes the string pSQLStr in the database
        /// </summary>
        /// <param name="pSQLStr"></param>
        /// <returns>TRUE if the SQL string has been executed and no error occured, otherwise FALSE.</returns>
        public static bool ExecuteSQLStr(string pSQLStr)
        {
            // A null or empty statement returns false without opening a connection.
            if (string.IsNullOrEmpty(pSQLStr))
                return false;
            bool retVal = false;
            string SqlStatement = pSQLStr;

            SqlConnection myConnection = SdlDB.newConnection();
            try
            {
                SqlCommand cmd = new SqlCommand(SqlStatement, myConnection);
                myConnection.Open();

                // True only when rows were affected, so a statement that succeeds but changes
                // nothing, such as a DELETE matching no rows, returns false. The callers in this
                // file ignore the result.
                retVal = cmd.ExecuteNonQuery() > 0;
                myConnection.Close();
            }
            catch (Exception e)
            {
                // The exception is rethrown wrapped, with the full SQL text in its message. Unlike
                // the private load and save methods, nothing is logged here.
                myConnection.Close();
                throw new Exception("Could NOT execute SQL string: " + pSQLStr, e);
            }
            finally
            {
                if (myConnection.State == System.Data.ConnectionState.Open)
                    myConnection.Close();
            }
            return retVal;
        }
    }
}
