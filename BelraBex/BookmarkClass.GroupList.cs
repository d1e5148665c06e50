/*
 * Builds an HTML table for a group of reservations: a black header row, then one row per
 * reservation giving product name, product description, the contact's title and surname, adult
 * count and total children. Cell markup comes from getTableData, and names are looked up through
 * BrameviaProducts and SdlContact by the reservation's IDs.
 */
using System.Collections.Generic;

namespace BelraBex
{
    public partial class BookmarkClass
    {
        #region
        /// <summary>
        /// A null list returns an empty string and no table, while an empty list still returns the
        /// header-only table.
        /// </summary>
        private string getGRList(Enums.HTMLDocType pHTMLDocType, List<BrameviaReservation> groupList)
        {

            string whiteColour = "#ffffff";
            string blackColour = "#000000";

            if (groupList != null)
            {

                // Fixed table layout makes the browser use the header widths (15+20+40+10+15 =
                // 100%) instead of sizing columns to their content.
                string retHTML = "<table border=\"0\" cellpadding=\"3\" cellspacing=\"1\" style=\"table-layout: fixed; background-color:" + whiteColour + "; width:100%\">";
                retHTML += "<tbody>";


                retHTML += "<tr>";
                retHTML += "<th style=\"background-color:" + blackColour + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; border-bottom:solid; width:15%\"><span style=\"color:" + whiteColour + "\">Rooms</span></th>";
                // The second column has a non-breaking space as its heading and holds the product
                // description.
                retHTML += "<th style=\"background-color:" + blackColour + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; border-bottom:solid; width:20%\"><span style=\"color:" + whiteColour + "\">&nbsp</span></th>";
                retHTML += "<th style=\"background-color:" + blackColour + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; border-bottom:solid; width:40%\"><span style=\"color:" + whiteColour + "\">Guest Names</span></th>";
                retHTML += "<th style=\"background-color:" + blackColour + "; font-family: Arial, Helvetica, sans-serif; text-align:center; vertical-align:middle; border-bottom:solid; width:10%\"><span style=\"color:" + whiteColour + "\">Adults</span></th>";
                retHTML += "<th style=\"background-color:" + blackColour + "; font-family: Arial, Helvetica, sans-serif; text-align:center; vertical-align:middle; border-bottom:solid; width:15%\"><span style=\"color:" + whiteColour + "\">Children</span></th>";
                retHTML += "</tr>";

           

                // Each row's five cells must keep the header's order, or values land under the
                // wrong headings.
                foreach (BrameviaReservation brameviaRes in groupList)
                {
                    retHTML += "<tr>";
                    retHTML += getTableData(BrameviaProducts.GetProductName(brameviaRes.ProductID), false, "left", 1);
                    retHTML += getTableData(BrameviaProducts.GetProductDescription(brameviaRes.ProductID), false, "left", 1);
                    retHTML += getTableData(SdlContact.GetTitleSurname(brameviaRes.ContactID), false, "left", 1);
                    retHTML += getTableData(brameviaRes.Adults.ToString(), false, "center", 1);
                    // Children are summed across three fields, so Child1=1, Child2=0, Child3=2
                    // shows 3.
                    retHTML += getTableData((brameviaRes.Child1 + brameviaRes.Child2 + brameviaRes.Child3).ToString(), false, "center", 1);
                    retHTML += "</tr>";

                }

                retHTML += "</tbody>";
                retHTML += "</table>";

                return retHTML;
            }

            else
                return "";
        }

        #endregion
    }


}
