/*
 * Shows the variance between the on-hand balance and the recorded count for every product in one
 * stock-take schedule, and turns those variances into stock movements. loadStockListProducts reads
 * the SdlStockTake rows and converts each figure into display units. It fills one list row per
 * product, with sale, last cost, cost price and variance cost columns. A floating text box, placed
 * by the mouse handlers from the shared fields mLI, mSubItemSelected and mItemSelectedX/Y, edits
 * the Reason and Cost Price cells. CreateButton_Click checks that every row with a variance has a
 * reason and a cost. It then takes shortfalls out of stock and books surpluses as one
 * goods-received order, numbered after the latest "SEMPER VARIANCE" order.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using DorraVan;
using System.Linq;

namespace SharedUtils
{
    /// <summary>
    /// Works only on the schedule and storage area passed to the constructor; both are fixed for
    /// the life of the form.
    /// </summary>
    public class StockTakeVariance : FormTemplate
    {
        /// <summary>
        /// Schedule whose SdlStockTake rows are listed, updated and completed.
        /// </summary>
        private readonly int mScheduleID = -1;
        /// <summary>
        /// Row whose cell is being edited in ReasonTextBox; set on mouse down and moved to the next
        /// row after Enter, then used when the typed text is written back.
        /// </summary>
        private ListViewItem mLI = null;
        /// <summary>
        /// Storage area passed to stock-on-hand updates, cost-price lookups and the goods-received
        /// header.
        /// </summary>
        private readonly int mStorageAreaID = -1;
        /// <summary>
        /// Client coordinates of the last mouse down; mouseClick hit-tests these rather than the
        /// click event's own point, so the keyboard path can move Y to another row and reuse X to
        /// reach the same column.
        /// </summary>
        private int mItemSelectedX = 0;
        private int mItemSelectedY = 0;
        /// <summary>
        /// Index of the sub-item being edited; decides where the text box text is saved and whether
        /// numeric filtering applies.
        /// </summary>
        private int mSubItemSelected = 0;
        /// <summary>
        /// Set when the user declines the update confirmation, so the close button stops prompting
        /// and simply closes.
        /// </summary>
        private bool mIgnore = false;

        public StockTakeVariance(int pScheduleID, int pStorageAreaID)
        {
            // Designer controls must exist before loading, because the load fills VarianceListView
            // and sets CreateButton.Enabled.
            InitializeComponent();

            mScheduleID = pScheduleID;
            mStorageAreaID = pStorageAreaID;

            ReasonTextBox.Visible = false;

            // Loading comes before highlighting so that highlightIssues has rows to colour.
            loadStockListProducts();
            highlightIssues();

            // CreateButton.Enabled was set by the load, so adjusting variances is only offered
            // while transactions are still outstanding and the user holds the
            // StockTakeAdjustVariances permission.
            AdjustVariancesBtn.Enabled = CreateButton.Enabled && SdlCache.ActiveUserMayExecute(BusinessProcess.StockTakeAdjustVariances);
        }

        private void loadStockListProducts()
        {
            // Column positions in this SELECT are read by index below: 0 ProductID, 1
            // StockTakeDateTime, 2 BalanceAvailable, 3 UnitsRecorded, 4 IsTransCreated, 5 Reason,
            // 6 CostPrice, 7 VarianceCost.
            var sql =
                $"SELECT ProductID,StockTakeDateTime,BalanceAvailable,UnitsRecorded,IsTransCreated,Reason,CostPrice,VarianceCost FROM SdlStockTake WHERE ScheduleID={SdlDB.SQLSetIdStr(mScheduleID)}";

            var dataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

            // Counts rows with a non-zero raw variance; together with isMapAdminRevoke it decides
            // whether the save and update buttons are enabled.
            var count = 0;
            // Once any row has IsTransCreated set, this stays true for that row and every later
            // row. It changes their cost-price fallback and keeps CreateButton disabled.
            var isMapAdminRevoke = false;

            // Rebuilds the list from scratch on every call, so any text typed into cells and not
            // saved to the database is lost.
            VarianceListView.BeginUpdate();
            VarianceListView.Items.Clear();

            foreach (DataRow row in dataTable.Rows)
            {
                // A row with no count date is removed from the schedule's stock list and gets no
                // list entry.
                if (row[1] == DBNull.Value)
                {
                    //The row has a productID, but no datetime thus the user did a schedule close create (not same as normal stocktake)
                    //in this case we delete the product 
                    SdlDB.DBServer.RemoveProductFromStockList(mScheduleID, SdlDB.SQLGetId(row[0]));
                    continue;
                }
                else
                {

                    var product = SdlCache.GetProduct(SdlDB.SQLGetId(row[0]));
                    BrameviaProduct productFraction = null;

                    // Raw figures are divided by the product's SalesQuantity to give sales units,
                    // e.g. a balance of 2500 with SalesQuantity 500 becomes 5. A SalesQuantity of
                    // zero or less leaves the raw figure as it is.
                    decimal recordedBalance = (row[2] == DBNull.Value ? 0 : Convert.ToDecimal(row[2])) / (product.SalesQuantity > 0 ? product.SalesQuantity : 1);
                    decimal recorded = (row[3] == DBNull.Value ? 0 : Convert.ToDecimal(row[3])) / (product.SalesQuantity > 0 ? product.SalesQuantity : 1);

                    decimal recordedBalanceSmallerUnit = 0;
                    decimal recordedSmallerUnit = 0;
                    string recordedFractionUnit = "";
                    string recordedUnit = "";

                    // Convert the bulk product figures to their primary units (L / kg)
                    if (product.IsBulkProduct)
                    {
                        // Bulk figures go to litres or kilograms: volume is divided by 1000 (2500
                        // becomes 2.5), weight by 1000000.
                        if (product.MeasurementTypeID == (int)MeasurementTypes.Volume)
                        {
                            recordedBalance /= 1000;
                            recorded /= 1000;
                        }
                        else if (product.MeasurementTypeID == (int)MeasurementTypes.Weight)
                        {
                            recordedBalance /= 1000000;
                            recorded /= 1000000;
                        }
                    }

                    // Variance is taken before the split into whole and smaller units, so its
                    // fraction is worked out from the combined difference; negative means fewer
                    // were counted than were on hand.
                    decimal variance = recorded - recordedBalance;
                    decimal varianceSmallerUnit = 0;

                    // Split the figures into whole and fraction units, the fraction they recorded as
                    SdlCache.doStockProductFractionUnits(product, ref recordedBalance, ref recordedBalanceSmallerUnit, ref productFraction);
                    SdlCache.doStockProductFractionUnits(product, ref recorded, ref recordedSmallerUnit, ref productFraction);
                    SdlCache.doStockProductFractionUnits(product, ref variance, ref varianceSmallerUnit, ref productFraction);

                    // determine the measurement if a fraction unit exists
                    if (productFraction != null)
                    {
                        // Builds the fraction unit label from its SalesQuantity, stored in mg or
                        // ml; for example 250000 mg shows as "250 g", 500 as "500 mg" and 2000000
                        // as "2 kg".
                        switch (SdlCache.GetProductMeasurementType(product.ProductID))
                        {
                            case MeasurementTypes.Weight:
                                recordedFractionUnit = productFraction.SalesQuantity < 1000000 ? (productFraction.SalesQuantity > 999 ? ((productFraction.SalesQuantity / 1000).ToString("0.####") + " g") : productFraction.SalesQuantity + " mg") : ((productFraction.SalesQuantity / 1000000).ToString("0.####") + " kg");
                                break;
                            case MeasurementTypes.Volume:
                                recordedFractionUnit = productFraction.SalesQuantity < 1000 ? (productFraction.SalesQuantity.ToString("0.####") + " ml") : ((productFraction.SalesQuantity / 1000).ToString("0.####") + " litre");
                                break;
                        }
                    }

                    // Non-bulk weight and volume products take the name of the first active weight
                    // or volume whose amount equals SalesQuantity. If none matches, recordedUnit
                    // stays empty and the cells show just " x ".
                    switch ((MeasurementTypes)product.MeasurementTypeID)
                    {
                        case MeasurementTypes.Weight:
                            if (product.IsBulkProduct)
                                recordedUnit = "kg";
                            else
                                foreach (ProductWeight pw in SdlCache.ProductWeights)
                                {
                                    if (!pw.IsActive)
                                        continue;
                                    if (product.SalesQuantity == pw.AmountInMG)
                                    {
                                        recordedUnit = pw.Name;
                                        break;
                                    }
                                }
                            break;
                        case MeasurementTypes.Volume:
                            if (product.IsBulkProduct)
                                recordedUnit = "L";
                            else
                                foreach (ProductVolume pv in SdlCache.ProductVolumes)
                                {
                                    if (!pv.IsActive)
                                        continue;
                                    if (product.SalesQuantity == pv.AmountInML)
                                    {
                                        recordedUnit = pv.Name;
                                        break;
                                    }
                                }
                            break;
                        case MeasurementTypes.Unit:
                            recordedUnit = "Units";
                            break;
                    }

                    // Sub-items are added in the same order as the designer's columns, because
                    // every later lookup goes through hdrXxx.Index.
                    var li = new ListViewItem(row[0] == DBNull.Value ? "Unknown" : product.Name);
                    li.SubItems.Add(row[0] == DBNull.Value ? "Unknown" : product.Description);
                    li.SubItems.Add(row[1] == DBNull.Value ? "" : SdlDB.SQLGetDateTime(row[1]).ToShortDateString());
                    li.SubItems.Add(recordedBalance.ToString("0.####") + " x " + recordedUnit);
                    li.SubItems.Add(recordedBalanceSmallerUnit != 0 ? recordedBalanceSmallerUnit.ToString("0.####") + (productFraction != null ? (" x " + recordedFractionUnit) : "") : "");
                    li.SubItems.Add(recorded.ToString("0.####") + " x " + recordedUnit);
                    li.SubItems.Add(recordedSmallerUnit != 0 ? recordedSmallerUnit.ToString("0.####") + (productFraction != null ? (" x " + recordedFractionUnit) : "") : "");
                    li.SubItems.Add(variance.ToString("0.####") + " x " + recordedUnit);
                    li.SubItems.Add(varianceSmallerUnit != 0 ? varianceSmallerUnit.ToString("0.####") + (productFraction != null ? (" x " + recordedFractionUnit) : "") : "");
                    li.SubItems.Add(row[5] == DBNull.Value ? "" : SdlDB.SQLGetString(row[5]));
                    // The ProductID kept in Tag is what later queries and AdjustVariancesBtn_Click
                    // cast back with (int)li.Tag.
                    li.Tag = SdlDB.SQLGetId(row[0]);

                    // Highlight any products as they should have their corresponding reason inserted
                    if (!(row[3] == DBNull.Value))
                        if ((row[3] == DBNull.Value ? 0 : Convert.ToDecimal(row[3])) - (row[2] == DBNull.Value ? 0 : Convert.ToDecimal(row[2])) != 0)
                            count++;

                    var sales = 0m;
                    var profit = 0.0f;
                    var lastCost = 0m;

                    // Reads today's sales for the product from the current month's active row for
                    // the venue's default rate name.
                    var rs = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(
                        $"SELECT TOP 1 Unit FROM SdMonthRates WITH (NOLOCK) WHERE ProductID={SdlDB.SQLSetIdParm((int)li.Tag)} AND MonthVal={System.DateTime.Now.Month} AND YearVal={System.DateTime.Now.Year} AND RateNameID={SdlCache.ActiveVenueDefaultRateNameID} AND IsActive={SdlDB.SQLBoolean(true)}"));

                    foreach (DataRow dr in rs.Rows)
                    {
                        // Unit holds comma-separated daily figures and the day of the month picks
                        // one, e.g. on the 5th index 4 is read; with no matching row sales stays
                        // 0.
                        string[] units = SdlDB.SQLGetString(dr[0]).Split(',');
                        sales = Convert.ToDecimal(units[System.DateTime.Now.Day - 1]);
                    }

                    li.SubItems.Add(sales.ToString("0.00"));

                    lastCost = SdlDB.DBServer.GetProductLastPrice((int)li.Tag);
                    li.SubItems.Add(lastCost.ToString("0.00"));

                    try
                    {
                        // Margin over the last cost, e.g. sales 15 and last cost 10 give (15 - 10)
                        // / 10 = 0.5, shown as "50.0%". With no last cost it stays 0; the Profit
                        // column has width 0.
                        if (lastCost > 0)
                            profit = (float)((sales - lastCost) / lastCost);
                    }
                    catch
                    {
                        profit = 0.0f;
                    }

                    li.SubItems.Add(profit.ToString("0.0%"));

                    decimal costPrice = 0;
                    var varianceCost = 0m;

                    // Rows with a smaller-unit part take the last purchase price; whole-unit rows
                    // use the stored CostPrice and fall back to the current cost price for one
                    // unit when that is zero or less.
                    if (varianceSmallerUnit > 0 || recordedSmallerUnit > 0)
                    {
                        //if it is factional, ignore product default cost price, take the last cost price
                        costPrice = SdlDB.DBServer.GetProductLastPrice(product.ProductID);
                    }
                    else
                    {
                        costPrice = SdlDB.SQLGetDecimal(row[6]);

                        if (costPrice <= 0)
                            costPrice = SdlDB.DBServer.GetProductCurrentCostPrice(product, 1, -1);
                    }

                    // Without a stored VarianceCost the cost is worked out from the cells just
                    // added to li. Otherwise the stored per-unit figure times the absolute
                    // variance is used, e.g. 2.5 × |3 − 5| = 5.
                    if (row[7] == DBNull.Value)
                    {
                        varianceCost = getTotalVarianceCost(li, product);
                    }
                    else
                    {
                        varianceCost = (Convert.ToDecimal(row[7]) * Math.Abs(recorded - recordedBalance));
                    }

                    if (!isMapAdminRevoke)
                    {
                        isMapAdminRevoke = SdlDB.SQLGetBoolean(row[4]);
                    }

                    // The displayed cost price is the first positive value among the cost price
                    // found above, the product's CostPrice and the last cost. If none is positive
                    // it is "0.00" once isMapAdminRevoke is set, and empty otherwise.
                    var cp = costPrice > 0 ? costPrice.ToString("0.00") : product.CostPrice > 0 ? product.CostPrice.ToString("0.00") : lastCost > 0 ? lastCost.ToString("0.00") : isMapAdminRevoke ? "0.00" : "";
                    li.SubItems.Add(cp);
                    // The cost cell's Tag is true when a price was filled in here. mouseClick then
                    // refuses to edit it, getNextItem skips it, and AdjustVariancesBtn_Click will
                    // not overwrite it.
                    li.SubItems[li.SubItems.Count - 1].Tag = !string.IsNullOrEmpty(cp);
                    li.SubItems.Add(varianceCost.ToString("0.00"));
                    VarianceListView.Items.Add(li);
                }
            }

            VarianceListView.EndUpdate();

            // Saving reasons and updating stock need at least one raw variance and no row whose
            // transactions were already created.
            SaveReasonButton.Enabled = CreateButton.Enabled = count > 0 && !isMapAdminRevoke;
        }

        /// <summary>
        /// Returns the price for the absolute variance, converted to base units, times the signed
        /// variance, so a shortfall gives a negative cost; if the cells cannot be read it returns
        /// 0.
        /// </summary>
        private decimal getTotalVarianceCost(ListViewItem pItem, BrameviaProduct pProduct)
        {
            decimal variance = 0;
            decimal result = 0;

            if (getTotalVariance(pItem, pProduct, out variance))
            {
                var costVariance = Math.Abs(variance);

                // Converts the variance to the base amount the cost lookup takes: bulk L or kg ×
                // 1000, non-bulk volume × SalesQuantity in ml, non-bulk weight × SalesQuantity /
                // 1000, from mg to g. For example 2 bottles of 750 ml become 1500.
                if (pProduct.IsBulkProduct)
                    costVariance *= 1000;
                else if (pProduct.MeasurementTypeID == (int)MeasurementTypes.Volume)
                    costVariance *= pProduct.SalesQuantity;
                else if (pProduct.MeasurementTypeID == (int)MeasurementTypes.Weight)
                    costVariance *= (pProduct.SalesQuantity / 1000);

                result = SdlDB.DBServer.GetProductCurrentCostPrice(pProduct, costVariance, mStorageAreaID);
            }

            return result * variance;
        }

        /// <summary>
        /// Reads the variance back from the list cells rather than recomputing it, so it depends on
        /// the text written in loadStockListProducts or edited since.
        /// </summary>
        private bool getTotalVariance(ListViewItem I, BrameviaProduct pProduct, out decimal pOutVariance)
        {
            try
            {
                pOutVariance = SdlCache.GetStockCellAmount(I.SubItems[hdrVariance.Index].Text);

                decimal smallvar = SdlCache.GetStockCellAmount(I.SubItems[hdrVarianceSmallerUnit.Index].Text);

                if (smallvar != 0)
                {
                    // The smaller-unit part is folded back into whole units: count × small-unit
                    // size ÷ parent size, e.g. 3 of 250 ml on a 1000 ml product adds 0.75. A
                    // parent SalesQuantity of zero or less divides by 1000 for volume, 1000000 for
                    // weight, or 1 otherwise.
                    pOutVariance += ((smallvar * SdlCache.GetProduct(pProduct.SmallUnitsProductID).SalesQuantity) / (pProduct.SalesQuantity > 0 ? pProduct.SalesQuantity : (pProduct.MeasurementTypeID == (int)MeasurementTypes.Volume ? 1000 : (pProduct.MeasurementTypeID == (int)MeasurementTypes.Weight ? 1000000 : 1))));
                }
            }
            catch
            {
                pOutVariance = 0;
                return false;
            }

            return true;
        }

        /// <summary>
        /// The form closes only when the server reports the schedule completed.
        /// </summary>
        private void completeStockTake()
        {
            if (SdlDB.DBServer.CompleteStockTakeSchedule(mScheduleID, SdlCache.ActiveUserID))
                base.Close();
        }

        /// <summary>
        /// First pass validates every row before any change is made, so one bad row stops the
        /// update with nothing written; second pass applies the changes after the user confirms.
        /// </summary>
        private void CreateButton_Click(object sender, EventArgs e)
        {
            //check if all the cost prices are filled in first
            foreach (ListViewItem li in VarianceListView.Items)
            {
                // Rows whose whole and smaller-unit variance are both zero need neither a reason
                // nor a cost.
                if (SdlCache.GetStockCellAmount(li.SubItems[hdrVariance.Index].Text) == 0 && SdlCache.GetStockCellAmount(li.SubItems[hdrVarianceSmallerUnit.Index].Text) == 0)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(li.SubItems[hdrReason.Index].Text) && (SdlCache.GetStockCellAmount(li.SubItems[hdrVariance.Index].Text) != 0 || SdlCache.GetStockCellAmount(li.SubItems[hdrVarianceSmallerUnit.Index].Text) != 0))
                {
                    MessageBox.Show(this, "Please fill in a reason where there are stock variances !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    VarianceListView.Select();
                    li.Selected = true;

                    return;
                }

                // Empty cost cells block the update; cells holding "0.00" are allowed.
                if (string.IsNullOrEmpty(li.SubItems[hdrNewCost.Index].Text))
                {
                    MessageBox.Show(this, "Please fill in a cost price where the \"New Cost Price\" fields are empty !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    VarianceListView.Select();
                    li.Selected = true;

                    return;
                }

                BrameviaProduct product = SdlCache.GetProduct(SdlCache.GetProductID(li.SubItems[hdrProduct.Index].Text));

                // Only checks that the cost text parses; the value is read again in the second
                // pass.
                try
                {
                    var x = SdlCache.GetStockCellAmount(li.SubItems[hdrNewCost.Index].Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "Cost price for product " + product.Name + " is invalid.\n\nReason : " +
                                    ex.Message, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    VarianceListView.Select();
                    li.Selected = true;

                    return;
                }

                // Same whole-plus-fraction sum as getTotalVariance, run here just to make sure it
                // does not throw for this row.
                try
                {
                    var variance = SdlCache.GetStockCellAmount(li.SubItems[hdrVariance.Index].Text);
                    var varFraction = SdlCache.GetStockCellAmount(li.SubItems[hdrVarianceSmallerUnit.Index].Text);

                    if (varFraction != 0)
                    {
                        variance += ((varFraction * SdlCache.GetProduct(product.SmallUnitsProductID).SalesQuantity) / (product.SalesQuantity > 0 ? product.SalesQuantity : (product.MeasurementTypeID == (int)MeasurementTypes.Volume ? 1000 : (product.MeasurementTypeID == (int)MeasurementTypes.Weight ? 1000000 : 1))));
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "Could not get variance for product " + product.Name + "\n\nReason : " +
                                    ex.Message, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    VarianceListView.Select();
                    li.Selected = true;

                    return;
                }
            }

            if (MessageBox.Show(this, "This will update the stock on hand to balance out the variances and update the cost price where applicable.\n\nCreating transactions will affect opening and remaining balances on the Daily Prep Sheet.\n\nStock Variance adjustments will not be permitted once stock is updated.\n\nContinue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
            {
                var products = new List<DetailsStruct>();
                var parentTotalCost = 0.0;
                var varianceOrderNo = 1;
                string semperVariance = "SEMPER VARIANCE";

                // The next order number follows the most recently received order with the prefix,
                // e.g. "SEMPER VARIANCE7" gives 8. With none found it starts at 1; the number is
                // appended with no space.
                var orderNumberTop = $"SELECT TOP 1 OrderNumber FROM SdlGoodsReceivedHeader WHERE OrderNumber LIKE '{semperVariance}%' ORDER BY DateTimeReceived DESC";
                var orderNumberDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(orderNumberTop));

                foreach (DataRow row in orderNumberDataTable.Rows)
                {
                    var value = SdlDB.SQLGetString(row[0]);
                    varianceOrderNo = Convert.ToInt32(value.Replace("SEMPER VARIANCE", "")) + 1;
                    break;
                }

                // Every row is processed, including zero-variance rows, which are still marked as
                // transaction created; a row whose cells fail to parse is skipped without a
                // message.
                foreach (ListViewItem li in VarianceListView.Items)
                {
                    BrameviaProduct product = SdlCache.GetProduct(SdlCache.GetProductID(li.SubItems[hdrProduct.Index].Text));

                    decimal variance, varSalesQtySmallerUnit;

                    try
                    {
                        variance = SdlCache.GetStockCellAmount(li.SubItems[hdrVariance.Index].Text);
                        varSalesQtySmallerUnit = SdlCache.GetStockCellAmount(li.SubItems[hdrVarianceSmallerUnit.Index].Text);

                        if (varSalesQtySmallerUnit != 0)
                        {
                            variance += ((varSalesQtySmallerUnit * SdlCache.GetProduct(product.SmallUnitsProductID).SalesQuantity) / (product.SalesQuantity > 0 ? product.SalesQuantity : (product.MeasurementTypeID == (int)MeasurementTypes.Volume ? 1000 : (product.MeasurementTypeID == (int)MeasurementTypes.Weight ? 1000000 : 1))));
                        }
                    }
                    catch
                    {
                        continue;
                    }

                    decimal costPrice;

                    try
                    {
                        costPrice = SdlCache.GetStockCellAmount(li.SubItems[hdrNewCost.Index].Text);
                    }
                    catch
                    {
                        continue;
                    }

                    var reason = li.SubItems[hdrReason.Index].Text;
                    //must invert the record figures
                    decimal varianceRecorded = variance * -1;
                    // if bulk convert to mL or g respectively
                    if (product.IsBulkProduct)
                        varianceRecorded *= 1000;
                    else if (product.MeasurementTypeID == (int)MeasurementTypes.Volume)
                        varianceRecorded *= product.SalesQuantity;
                    else if (product.MeasurementTypeID == (int)MeasurementTypes.Weight)
                        varianceRecorded *= (product.SalesQuantity / 1000);

                    decimal varianceCost = 0;

                    varianceCost = SdlDB.DBServer.GetProductCurrentCostPrice(product, varianceRecorded, mStorageAreaID);

                    // Shortfalls are written straight to stock on hand with the negative variance
                    // and no cost or order number; surpluses are booked through the goods-received
                    // order below.
                    if (variance < 0)
                    {
                        //take out the minus stock
                        SdlDB.DBServer.UpdateStockOnHand(product.ProductID, mStorageAreaID, variance, true,
                            SdlCache.ActiveUserID, 0, "");
                    }
                    // update reason and mark as transaction created
                    string sql = "UPDATE SdlStockTake SET IsTransCreated = " + SdlDB.SQLBoolean(true) + (string.IsNullOrEmpty(reason) ? "" : ",Reason=" + SdlDB.SQLString(reason, true)) + ",CostPrice=@CostPrice" + (varianceCost > 0 ? ",VarianceCost=@VarianceCost" : "") + " WHERE ScheduleID=" + SdlDB.SQLSetIdStr(mScheduleID) + " AND ProductID=" + SdlDB.SQLSetIdStr(product.ProductID);

                    var par = new List<DBParam>
                    {
                        new DBParam { DBType = SqlDbType.Decimal, Name = "@CostPrice", Value = costPrice },
                    };

                    if (varianceCost > 0)
                    {
                        par.Add(new DBParam { DBType = SqlDbType.Money, Name = "@VarianceCost", Value = varianceCost });
                    }

                    SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, par));

                    if (variance > 0)
                    {
                        //create the transaction
                        int measID = 0;
                        // Stays 1 for unit products; volume and weight start from the bulk base of
                        // 1000 ml or 1000000 mg and take the matching volume or weight size for
                        // non-bulk products.
                        decimal salesQty = 1;

                        switch (SdlCache.GetProductMeasurementType(product.ProductID))
                        {
                            case MeasurementTypes.Volume:
                                measID = 0;
                                salesQty = 1000;

                                if (!product.IsBulkProduct)
                                {
                                    //Find which unit it is in, ie. 'big 4' or fractions of...
                                    foreach (ProductVolume pw in SdlCache.ProductVolumes)
                                    {
                                        if (product.SalesQuantity == pw.AmountInML)
                                        {
                                            measID = pw.VolumeID;
                                            salesQty = pw.AmountInML;

                                            break;
                                        }
                                    }
                                }
                                break;

                            case MeasurementTypes.Weight:
                                measID = 0;
                                salesQty = 1000000;

                                if (!product.IsBulkProduct)
                                {
                                    //Find which unit it is in, ie. 'big 4' or fractions of...
                                    foreach (ProductWeight pw in SdlCache.ProductWeights)
                                    {
                                        if (product.SalesQuantity == pw.AmountInMG)
                                        {
                                            measID = pw.WeightID;
                                            salesQty = pw.AmountInMG;

                                            break;
                                        }
                                    }
                                }
                                break;
                        }

                        // TotalUnits is the variance in base units, rounded and cut to an int,
                        // e.g. 2 × 750 ml gives 1500; UnitsReceived keeps the variance in sales
                        // units.
                        var pDets = new DetailsStruct
                        {
                            OrderNumber = semperVariance + varianceOrderNo,
                            ProductID = product.ProductID,
                            TaxPercentage = 0,
                            TotalUnits = (int)Math.Round((variance * salesQty), 4),
                            TotalGoodsOnHand = Math.Round((variance * salesQty), 4),
                            UnitPrice = costPrice,
                            MeasurementID = measID,
                            UnitsReceived = variance
                        };

                        // The order total is the sum of cost × variance over surplus rows only.
                        parentTotalCost += Convert.ToDouble(costPrice * variance);
                        products.Add(pDets);

                        SdlDB.DBServer.UpdateStockOnHand(product.ProductID, mStorageAreaID, variance, true,
                            SdlCache.ActiveUserID, costPrice, semperVariance + varianceOrderNo);
                    }
                }

                // Disabled as soon as the rows are written, whatever happens to the goods-received
                // order.
                CreateButton.Enabled = false;

                // Header, totals and detail lines are created only when at least one surplus row
                // exists; the header is saved before its totals and details are written under the
                // same order number.
                if (products.Count > 0)
                {
                    //create the GR header
                    GoodsReceivedHeader goodsHeader = SdlDB.DBServer.LoadGoodsReceivedHeader();

                    goodsHeader.DeliveryIncludeTax = true;
                    goodsHeader.DeliveryCost = goodsHeader.DeliveryTaxAmount = 0m;
                    goodsHeader.OrderNumber = semperVariance + varianceOrderNo;
                    goodsHeader.StorageAreaID = mStorageAreaID;
                    goodsHeader.DiscountInclTax = true;
                    goodsHeader.InvoiceInclTax = false;
                    goodsHeader.SupplierDiscount = 0;
                    goodsHeader.Supplier = SdlDB.DBServer.LoadAccount(SdlCache.ActiveVenueAccountID);
                    goodsHeader.VenueAccountNumber = "Venue Account";
                    goodsHeader.TaxPercentage = 0;
                    goodsHeader.UserID = SdlCache.ActiveUserID;
                    goodsHeader.DeliveryDate = DateTime.Now;

                    SdlDB.DBServer.SaveGoodsReceivedHeader(ref goodsHeader, "");

                    //create the transaction
                    SdlDB.DBServer.UpdateOrderTotals(semperVariance + varianceOrderNo, parentTotalCost, 0);
                    SdlDB.DBServer.SaveGoodsReceivedDetails(products);
                }

                AdjustVariancesBtn.Enabled = false;

                MessageBox.Show(this, "Stock updated successfully .", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Close();
            }
            else
            {
                // Declining keeps the form open and stops CloseButton_Click from asking again.
                mIgnore = true;
            }
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            // Prompts only while rows exist, the update is still allowed and the user has not
            // declined before; answering Yes runs the update, which closes the form on success.
            if (VarianceListView.Items.Count > 0 && CreateButton.Enabled && !mIgnore && MessageBox.Show(this, "Transactions must be generated for all variances\nto ensure accuracy of stock.\n\nCreating transactions will affect opening and\nremaining balances on the Daily Prep Sheet.\n\nStock Variance adjustments will not be permitted\nonce stock is updated.\n\nDo you wish to update your stock on hand now ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                CreateButton.PerformClick();
            }
            else
                Close();
        }

        private void VarianceListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            SulListViewSorterClass.dataType whatType = SulListViewSorterClass.dataType.Text;

            // The date column sorts as dates; every other column sorts as text.
            if (e.Column == hdrDate.Index)
                whatType = SulListViewSorterClass.dataType.DateTime;

            SulListViewSorterClass.SortListView(sender, e.Column, whatType);
        }

        private void generateButton_Click(object sender, EventArgs e)
        {
            // Report generation is left to StockControl for this schedule.
            StockControl.RunStockTakeVarianceReport(mScheduleID);
        }

        /// <summary>
        /// MouseDown fires before MouseClick, so the row and point saved here are what mouseClick
        /// hit-tests against.
        /// </summary>
        private void VarianceListView_MouseDown(object sender, MouseEventArgs e)
        {
            //Find out which item this is
            mLI = VarianceListView.GetItemAt(e.X, e.Y);

            mItemSelectedX = e.X;
            mItemSelectedY = e.Y;
            highlightIssues();
        }

        /// <summary>
        /// Enter (13) writes the text to the edited cell and opens the same column on the next row;
        /// Escape hides the box without saving.
        /// </summary>
        private void ReasonTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)13)
            {
                //save the text
                mLI.SubItems[mSubItemSelected].Text = ReasonTextBox.Text;
                closeReasonTextBox();

                //auto select the next row for speed of entry
                ListViewItem li = getNextItem(mLI.Index, mSubItemSelected == hdrNewCost.Index);

                if (li == null) return;

                if (li != null)
                {
                    VarianceListView.EnsureVisible(li.Index);
                    mLI = li;
                    // Only Y moves to the new row; the saved X keeps the hit test in the same
                    // column.
                    mItemSelectedY = li.Position.Y;

                    mouseClick();
                    highlightIssues();
                }
            }

            if (e.KeyChar == (char)27) //27 is escape
                closeReasonTextBox();
        }

        /// <summary>
        /// Returns the first row after pCurrentIndex that qualifies. When none follows it starts
        /// once more from the top by recursing with -1, and returns null if no row qualifies at
        /// all.
        /// </summary>
        private ListViewItem getNextItem(int pCurrentIndex, bool pIsCostPrice)
        {
            ListViewItem result = null;

            if (VarianceListView.Items == null && !(VarianceListView.Items.Count > 0))
                return result;

            foreach (ListViewItem I in VarianceListView.Items)
            {
                if (pIsCostPrice)
                {
                    // Relies on every cost cell's Tag being a bool, which loadStockListProducts
                    // sets for every row.
                    if ((bool)I.SubItems[hdrNewCost.Index].Tag)
                        continue;
                }

                if (I.Index > pCurrentIndex)
                {
                    result = I;

                    break;
                }
            }

            if (result == null && pCurrentIndex != -1)
                result = getNextItem(-1, pIsCostPrice);

            return result;
        }

        /// <summary>
        /// Taking focus away from the editor while scrolling raises its LostFocus handler, which
        /// saves the text and hides the box so it does not float over another row.
        /// </summary>
        private void VarianceListView_Scroll(object sender, EventArgs e)
        {
            if (ReasonTextBox.Visible)
                VarianceListView.Focus();
        }

        /// <summary>
        /// Leaving the box by any means saves the text into the cell being edited.
        /// </summary>
        private void ReasonTextBox_FocusOver(object sender, EventArgs e)
        {
            mLI.SubItems[mSubItemSelected].Text = ReasonTextBox.Text;
            closeReasonTextBox();
        }

        private void closeReasonTextBox()
        {
            ReasonTextBox.Hide();
        }

        private void VarianceListView_MouseClick(object sender, MouseEventArgs e)
        {
            mouseClick();
        }

        /// <summary>
        /// Opens the editor over the hit cell only when it is the Reason or Cost column, the update
        /// is still allowed, and the selected row has a variance; a cost cell filled in at load
        /// time stays read-only.
        /// </summary>
        private void mouseClick()
        {
            var hti = VarianceListView.HitTest(mItemSelectedX, mItemSelectedY);

            if (hti.SubItem == null)
                return;

            var si = hti.Item.SubItems.IndexOf(hti.SubItem);

            // can only click the reason or new cost price columns
            if (!(si == hdrReason.Index || si == hdrNewCost.Index) ||
                !CreateButton.Enabled ||
                (SdlCache.GetStockCellAmount(VarianceListView.SelectedItems[0].SubItems[hdrVariance.Index].Text) == 0 && SdlCache.GetStockCellAmount(VarianceListView.SelectedItems[0].SubItems[hdrVarianceSmallerUnit.Index].Text) == 0))
            {
                return;
            }

            if (si == hdrNewCost.Index && ((bool)VarianceListView.SelectedItems[0].SubItems[si].Tag))
                return;

            mSubItemSelected = si;

            // make the align type match
            ReasonTextBox.TextAlign = si == hdrNewCost.Index ? HorizontalAlignment.Right : HorizontalAlignment.Left;

            // set the dimensions and place the editor in the item
            ReasonTextBox.Size = new Size(VarianceListView.Columns[si].Width, hti.SubItem.Bounds.Bottom - hti.SubItem.Bounds.Top);
            ReasonTextBox.Location = new Point(hti.SubItem.Bounds.X + 14, hti.SubItem.Bounds.Y + 12);
            ReasonTextBox.Show();

            // set it to the existing text, select it and give it focus
            ReasonTextBox.Text = hti.SubItem.Text;
            ReasonTextBox.SelectAll();
            ReasonTextBox.Focus();
        }

        /// <summary>
        /// Copies the selected row's reason into every later row with a variance, replacing reasons
        /// already there; rows above the selection are untouched.
        /// </summary>
        private void CopyDownButton_Click(object sender, EventArgs e)
        {
            if (!(VarianceListView.SelectedItems.Count > 0))
                return;

            for (var i = 0; i < VarianceListView.Items.Count; i++)
            {
                if (VarianceListView.Items[i].Index <= VarianceListView.SelectedItems[0].Index)
                    continue;
                if (SdlCache.GetStockCellAmount(VarianceListView.Items[i].SubItems[hdrVariance.Index].Text) == 0 && SdlCache.GetStockCellAmount(VarianceListView.Items[i].SubItems[hdrVarianceSmallerUnit.Index].Text) == 0)
                    continue;
                VarianceListView.Items[i].SubItems[hdrReason.Index].Text = VarianceListView.SelectedItems[0].SubItems[hdrReason.Index].Text;
            }
        }

        private void VarianceListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Copy-down is offered only for a selected row with a variance while the update is
            // still allowed.
            CopyDownButton.Enabled = VarianceListView.SelectedItems.Count > 0 && (SdlCache.GetStockCellAmount(VarianceListView.SelectedItems[0].SubItems[hdrVariance.Index].Text) != 0 || SdlCache.GetStockCellAmount(VarianceListView.SelectedItems[0].SubItems[hdrVarianceSmallerUnit.Index].Text) != 0) && CreateButton.Enabled;
        }

        /// <summary>
        /// Saves typed reasons for rows with a variance one by one and stops at the first failure;
        /// rows already saved stay saved.
        /// </summary>
        private void SaveReasonButton_Click(object sender, EventArgs e)
        {
            if (!(VarianceListView.Items.Count > 0))
                return;

            foreach (ListViewItem li in VarianceListView.Items)
            {
                if (SdlCache.GetStockCellAmount(li.SubItems[hdrVariance.Index].Text) == 0 && SdlCache.GetStockCellAmount(li.SubItems[hdrVarianceSmallerUnit.Index].Text) == 0)
                    continue;

                if (string.IsNullOrEmpty(li.SubItems[hdrReason.Index].Text))
                    continue;

                string reason = li.SubItems[hdrReason.Index].Text;

                try
                {
                    string sql = "UPDATE SdlStockTake SET Reason=" + SdlDB.SQLString(reason, true) + " WHERE ScheduleID=" + SdlDB.SQLSetIdStr(mScheduleID) + " AND ProductID=" + SdlDB.SQLSetIdStr((int)li.Tag);
                    SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
                }
                catch (Exception exc)
                {
                    MessageBox.Show(this, "Error saving the reason for product " + SdlCache.GetProductName((int)li.Tag) + ".\n\nSaving process stopped!\n\n" + exc, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return;
                }
            }

            MessageBox.Show(this, "Reason(s) saved successfully!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// In the cost column, text that validateText rejects against the allowed characters is
        /// cleared. The sender is ReasonTextBox itself, so the whole text is replaced with an empty
        /// string.
        /// </summary>
        private void ReasonTextBox_TextChanged(object sender, EventArgs e)
        {
            if (mSubItemSelected == hdrNewCost.Index && !SulValidateText.validateText(ReasonTextBox.Text, "0-9,."))
                ReasonTextBox.Text = ReasonTextBox.Text.Replace(((TextBox)sender).Text, "");
        }

        /// <summary>
        /// Colours a row with a variance red when it lacks a reason or a cost price, the same
        /// conditions CreateButton_Click rejects; rows without a variance are left as they are.
        /// </summary>
        private void highlightIssues()
        {
            VarianceListView.BeginUpdate();

            foreach (ListViewItem li in VarianceListView.Items)
            {
                if (SdlCache.GetStockCellAmount(li.SubItems[hdrVariance.Index].Text) == 0 && SdlCache.GetStockCellAmount(li.SubItems[hdrVarianceSmallerUnit.Index].Text) == 0)
                {
                    continue;
                }

                if ((string.IsNullOrEmpty(li.SubItems[hdrReason.Index].Text)
                     && (SdlCache.GetStockCellAmount(li.SubItems[hdrVariance.Index].Text) != 0 || SdlCache.GetStockCellAmount(li.SubItems[hdrVarianceSmallerUnit.Index].Text) != 0))
                    || string.IsNullOrEmpty(li.SubItems[hdrNewCost.Index].Text))
                    li.ForeColor = Color.Red;
                else
                    li.ForeColor = Color.Black;
            }

            VarianceListView.EndUpdate();
        }

        /// <summary>
        /// The adjust dialog works on the current rows. If it changed anything the list is rebuilt
        /// from the database, and empty, non-prefilled cost cells and empty reasons are then filled
        /// from the dialog's items with the same ProductID.
        /// </summary>
        private void AdjustVariancesBtn_Click(object sender, EventArgs e)
        {
            var frm = new StockTakeAdjustVariance(VarianceListView.Items, mScheduleID, mStorageAreaID);
            frm.ShowDialog();

            if (frm.HasAltered)
            {
                loadStockListProducts();

                // The merge is skipped once the update is no longer allowed, since the cells could
                // not be edited anyway.
                if (CreateButton.Enabled && frm.StockListItems != null && frm.StockListItems.Count > 0)
                {
                    var newStockLI = frm.StockListItems;

                    foreach (ListViewItem li in VarianceListView.Items)
                    {
                        if (li.Tag == null)
                            continue;

                        if (SdlCache.GetStockCellAmount(li.SubItems[hdrVariance.Index].Text) == 0 && SdlCache.GetStockCellAmount(li.SubItems[hdrVarianceSmallerUnit.Index].Text) == 0)
                        {
                            continue;
                        }

                        foreach (var nli in newStockLI)
                        {
                            if ((int)li.Tag == nli.ProductID)
                            {
                                if (!Convert.ToBoolean(li.SubItems[hdrNewCost.Index].Tag) && string.IsNullOrEmpty(li.SubItems[hdrNewCost.Index].Text))
                                    li.SubItems[hdrNewCost.Index].Text = nli.CurrentCostPrice;

                                if (string.IsNullOrEmpty(li.SubItems[hdrReason.Index].Text))
                                    li.SubItems[hdrReason.Index].Text = nli.Reason;
                            }
                        }
                    }
                }

                highlightIssues();
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// VarianceListView is a ScrollListView, which supplies the Scroll event used to close the
        /// editor.
        /// </summary>
        private ScrollListView VarianceListView;
        private ColumnHeader hdrProduct;
        private ColumnHeader hdrDate;
        private ColumnHeader hdrBalanceAvailable;
        private ColumnHeader hdrUnitsRecorded;
        private ColumnHeader hdrVariance;
        private Button CreateButton;
        private Button CloseButton;
        private Button generateButton;
        private ColumnHeader hdrReason;
        private TextBox ReasonTextBox;
        private Button CopyDownButton;
        private Button SaveReasonButton;
        private ColumnHeader hdrSale;
        private ColumnHeader hdrLastCost;
        private ColumnHeader hdrProfit;
        private ColumnHeader hdrVarianceSmallerUnit;
        private ColumnHeader hdrBalanceSmallerUnit;
        private ColumnHeader hdrProductDescription;

        private IContainer components = null;

        /// <summary>
        /// Releases the designer's component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The order of the columns in AddRange must match the order in which loadStockListProducts
        /// adds sub-items, because cells are found by each header's Index.
        /// </summary>
        private void InitializeComponent()
        {
            this.VarianceListView = new SharedUtils.ScrollListView();
            this.hdrProduct = new System.Windows.Forms.ColumnHeader();
            this.hdrProductDescription = new System.Windows.Forms.ColumnHeader();
            this.hdrDate = new System.Windows.Forms.ColumnHeader();
            this.hdrBalanceAvailable = new System.Windows.Forms.ColumnHeader();
            this.hdrBalanceSmallerUnit = new System.Windows.Forms.ColumnHeader();
            this.hdrUnitsRecorded = new System.Windows.Forms.ColumnHeader();
            this.hdrSmallUnitsRecorded = new System.Windows.Forms.ColumnHeader();
            this.hdrVariance = new System.Windows.Forms.ColumnHeader();
            this.hdrVarianceSmallerUnit = new System.Windows.Forms.ColumnHeader();
            this.hdrReason = new System.Windows.Forms.ColumnHeader();
            this.hdrSale = new System.Windows.Forms.ColumnHeader();
            this.hdrLastCost = new System.Windows.Forms.ColumnHeader();
            this.hdrProfit = new System.Windows.Forms.ColumnHeader();
            this.hdrNewCost = new System.Windows.Forms.ColumnHeader();
            this.hdrVarianceTotalCost = new System.Windows.Forms.ColumnHeader();
            this.ReasonTextBox = new System.Windows.Forms.TextBox();
            this.CreateButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.generateButton = new System.Windows.Forms.Button();
            this.CopyDownButton = new System.Windows.Forms.Button();
            this.SaveReasonButton = new System.Windows.Forms.Button();
            this.AdjustVariancesBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // VarianceListView
            // 
            this.VarianceListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.hdrProduct,
            this.hdrProductDescription,
            this.hdrDate,
            this.hdrBalanceAvailable,
            this.hdrBalanceSmallerUnit,
            this.hdrUnitsRecorded,
            this.hdrSmallUnitsRecorded,
            this.hdrVariance,
            this.hdrVarianceSmallerUnit,
            this.hdrReason,
            this.hdrSale,
            this.hdrLastCost,
            this.hdrProfit,
            this.hdrNewCost,
            this.hdrVarianceTotalCost});
            this.VarianceListView.FullRowSelect = true;
            this.VarianceListView.GridLines = true;
            this.VarianceListView.HideSelection = false;
            this.VarianceListView.Location = new System.Drawing.Point(12, 11);
            this.VarianceListView.MultiSelect = false;
            this.VarianceListView.Name = "VarianceListView";
            this.VarianceListView.Size = new System.Drawing.Size(1187, 438);
            this.VarianceListView.TabIndex = 0;
            this.VarianceListView.UseCompatibleStateImageBehavior = false;
            this.VarianceListView.View = System.Windows.Forms.View.Details;
            this.VarianceListView.Scroll += new System.EventHandler(this.VarianceListView_Scroll);
            this.VarianceListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.VarianceListView_ColumnClick);
            this.VarianceListView.SelectedIndexChanged += new System.EventHandler(this.VarianceListView_SelectedIndexChanged);
            this.VarianceListView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.VarianceListView_MouseClick);
            this.VarianceListView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.VarianceListView_MouseDown);
            // 
            // hdrProduct
            // 
            this.hdrProduct.Text = "Product";
            this.hdrProduct.Width = 100;
            // 
            // hdrProductDescription
            // 
            this.hdrProductDescription.Text = "Product Description";
            this.hdrProductDescription.Width = 116;
            // 
            // hdrDate
            // 
            this.hdrDate.Text = "Date";
            this.hdrDate.Width = 76;
            // 
            // hdrBalanceAvailable
            // 
            this.hdrBalanceAvailable.Text = "On Hand";
            this.hdrBalanceAvailable.Width = 80;
            // 
            // hdrBalanceSmallerUnit
            // 
            this.hdrBalanceSmallerUnit.Text = "";
            this.hdrBalanceSmallerUnit.Width = 80;
            // 
            // hdrUnitsRecorded
            // 
            this.hdrUnitsRecorded.Text = "Recorded";
            this.hdrUnitsRecorded.Width = 80;
            // 
            // hdrSmallUnitsRecorded
            // 
            this.hdrSmallUnitsRecorded.Text = "";
            this.hdrSmallUnitsRecorded.Width = 80;
            // 
            // hdrVariance
            // 
            this.hdrVariance.Text = "Variance";
            this.hdrVariance.Width = 80;
            // 
            // hdrVarianceSmallerUnit
            // 
            this.hdrVarianceSmallerUnit.Text = "";
            this.hdrVarianceSmallerUnit.Width = 80;
            // 
            // hdrReason
            // 
            this.hdrReason.Text = "Reason";
            this.hdrReason.Width = 100;
            // 
            // hdrSale
            // 
            this.hdrSale.Text = "Sale";
            this.hdrSale.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // hdrLastCost
            // 
            this.hdrLastCost.Text = "Last Cost";
            this.hdrLastCost.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrLastCost.Width = 58;
            // 
            // hdrProfit
            // 
            this.hdrProfit.Text = "Profit";
            this.hdrProfit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrProfit.Width = 0;
            // 
            // hdrNewCost
            // 
            this.hdrNewCost.Text = "Cost Price (Excl)";
            this.hdrNewCost.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrNewCost.Width = 134;
            // 
            // hdrVarianceTotalCost
            // 
            this.hdrVarianceTotalCost.Text = "Total Variance Cost";
            this.hdrVarianceTotalCost.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdrVarianceTotalCost.Width = 120;
            // 
            // ReasonTextBox
            // 
            this.ReasonTextBox.Location = new System.Drawing.Point(0, 0);
            this.ReasonTextBox.Name = "ReasonTextBox";
            this.ReasonTextBox.Size = new System.Drawing.Size(0, 20);
            this.ReasonTextBox.TabIndex = 4;
            this.ReasonTextBox.TextChanged += new System.EventHandler(this.ReasonTextBox_TextChanged);
            this.ReasonTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ReasonTextBox_KeyPress);
            this.ReasonTextBox.LostFocus += new System.EventHandler(this.ReasonTextBox_FocusOver);
            // 
            // CreateButton
            // 
            this.CreateButton.Location = new System.Drawing.Point(12, 455);
            this.CreateButton.Name = "CreateButton";
            this.CreateButton.Size = new System.Drawing.Size(115, 25);
            this.CreateButton.TabIndex = 1;
            this.CreateButton.Text = "Update Stock";
            this.CreateButton.UseVisualStyleBackColor = true;
            this.CreateButton.Click += new System.EventHandler(this.CreateButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseButton.Location = new System.Drawing.Point(1119, 455);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 2;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // generateButton
            // 
            this.generateButton.Location = new System.Drawing.Point(134, 455);
            this.generateButton.Name = "generateButton";
            this.generateButton.Size = new System.Drawing.Size(115, 25);
            this.generateButton.TabIndex = 3;
            this.generateButton.Text = "Generate Report";
            this.generateButton.UseVisualStyleBackColor = true;
            this.generateButton.Click += new System.EventHandler(this.generateButton_Click);
            // 
            // CopyDownButton
            // 
            this.CopyDownButton.Enabled = false;
            this.CopyDownButton.Location = new System.Drawing.Point(733, 455);
            this.CopyDownButton.Name = "CopyDownButton";
            this.CopyDownButton.Size = new System.Drawing.Size(114, 25);
            this.CopyDownButton.TabIndex = 5;
            this.CopyDownButton.Text = "Copy Reason Down";
            this.CopyDownButton.UseVisualStyleBackColor = true;
            this.CopyDownButton.Click += new System.EventHandler(this.CopyDownButton_Click);
            // 
            // SaveReasonButton
            // 
            this.SaveReasonButton.Location = new System.Drawing.Point(853, 455);
            this.SaveReasonButton.Name = "SaveReasonButton";
            this.SaveReasonButton.Size = new System.Drawing.Size(114, 25);
            this.SaveReasonButton.TabIndex = 6;
            this.SaveReasonButton.Text = "Save Reasons";
            this.SaveReasonButton.UseVisualStyleBackColor = true;
            this.SaveReasonButton.Click += new System.EventHandler(this.SaveReasonButton_Click);
            // 
            // AdjustVariancesBtn
            // 
            this.AdjustVariancesBtn.Location = new System.Drawing.Point(255, 455);
            this.AdjustVariancesBtn.Name = "AdjustVariancesBtn";
            this.AdjustVariancesBtn.Size = new System.Drawing.Size(115, 25);
            this.AdjustVariancesBtn.TabIndex = 7;
            this.AdjustVariancesBtn.Text = "Adjust Variances";
            this.AdjustVariancesBtn.UseVisualStyleBackColor = true;
            this.AdjustVariancesBtn.Click += new System.EventHandler(this.AdjustVariancesBtn_Click);
            // 
            // StockTakeVariance
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1211, 489);
            this.Controls.Add(this.AdjustVariancesBtn);
            this.Controls.Add(this.SaveReasonButton);
            this.Controls.Add(this.CopyDownButton);
            this.Controls.Add(this.ReasonTextBox);
            this.Controls.Add(this.generateButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.CreateButton);
            this.Controls.Add(this.VarianceListView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1217, 518);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(1043, 518);
            this.Name = "StockTakeVariance";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Stock Variance";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Used to find the editable cost cell; its Tag marks a price filled in at load time.
        /// </summary>
        private ColumnHeader hdrNewCost;

        /// <summary>
        /// Column for the smaller-unit part of the recorded count; it is not read directly but
        /// fixes the position of the columns after it.
        /// </summary>
        private ColumnHeader hdrSmallUnitsRecorded;
        private Button AdjustVariancesBtn;
        /// <summary>
        /// Column holding the variance cost written as the last sub-item of each row.
        /// </summary>
        private ColumnHeader hdrVarianceTotalCost;
    }
}
