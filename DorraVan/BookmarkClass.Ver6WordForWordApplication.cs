/*
 * Fills the bookmarks of a Word document from a transaction list and venue settings, then returns
 * the same Word application instance. One loop visits every bookmark of the active document and
 * dispatches on its name. The transaction bookmarks write one table row per transaction by typing
 * into the current cell and stepping right one cell at a time. "Messages" writes blocks of venue
 * text, and the totals bookmarks write computed sums. Running totals declared at the top of the
 * method are shared by all bookmark cases, so the "TranSummary" figures depend on which
 * transaction bookmarks the loop handled before it. Every write goes through pWordApp.Selection,
 * so each case begins with Bm.Select() and then relies on the template's table layout for its
 * count of cell moves.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Data;
using Microsoft.Office.Interop.Word;

using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace DorraVan
{
	public partial class BookmarkClass
	{
		/// <summary>
		/// Writes into pWordApp's active document in place and returns pWordApp itself. pDocName
		/// picks column layouts by exact, case-sensitive comparison with names such as
		/// "Template4.doc". pHTMLDocType picks which message text and which optional blocks appear.
		/// When pTrans is null, the transaction bookmarks are selected but left empty,
		/// "TotalsForZim" writes nothing, and "Messages" and "TranSummary" still write.
		/// </summary>
		public Microsoft.Office.Interop.Word.Application LoadVer6WordBookMarks(Microsoft.Office.Interop.Word.Application pWordApp, List<BrameviaTransaction.sTransDispInfo> pTrans, string pDocName, int pReportProductID, BrameviaReservation pRes, HTMLDocType pHTMLDocType, int pAccountID, int pContactID)
		{
			// Compared with SdlDB.CurrentApp cast to int, so conference-only behaviour (the
			// conference package flag and the conference cancellation policy) is decided from the
			// running application on every call.
			const int runningFromConference = (int)ShAppTypes.Conferences;
			// These totals live for the whole call. Each transaction bookmark case that runs adds
			// to them, and "TranSummary" reads them, so a transaction included by several
			// bookmarks is added once per bookmark.
			decimal revenue = 0;
			// Only the "TranSummary" case adds to this, from expense rows; every other total is
			// filled by the transaction cases.
			decimal expensesExcl = 0;
			decimal taxTotal = 0;
			decimal payments = 0;
			// Assigned by the VAT table cases and by "TotalsForZim"; each assignment replaces the
			// previous value rather than adding to it.
			decimal balance = 0;
			decimal salesTax = 0;
			decimal expenses = 0;
			decimal levies = 0;

			// True once a row has been written, so the next row is created with InsertRowsBelow
			// before typing. The VAT cases reset it at their start, but "Transactions" does not,
			// so a value left by an earlier bookmark carries into it.
			bool insertNewRow = false;
			// Reset at the start of each VAT case; it decides whether extra cell moves are needed
			// before the total is written.
			bool paymentRowAdded = false;
			// The value 1 is passed by reference as the count for every MoveRight, MoveLeft,
			// MoveDown and InsertRowsBelow call, so each call moves one cell or line or adds one
			// row.
			object objMissing = 1;
			object start = 1;
			// The Word interop methods take their unit and movement arguments as ref object, so
			// these enum values are boxed once and reused. wdMove collapses the selection while
			// moving instead of extending it.
			object wdLineVar = Microsoft.Office.Interop.Word.WdUnits.wdLine;
			object wdCellVar = Microsoft.Office.Interop.Word.WdUnits.wdCell;
			object wdNormalMode = Microsoft.Office.Interop.Word.WdMovementType.wdMove;

			string packageSummarisedByDayDescription = string.Empty;
			bool packagesSummarisedByDay = false;
			// Records whether a block has already been written
			// under "Messages". Every later block is preceded by two paragraph marks.
			bool messageBlockWritten = false;
			// True only inside the conference application, and only when the venue has a
			// conference invoice setup whose ConfPackagesSummariseBy is negative. It joins the
			// test that picks the per-line description branch in "Transactions" and "TRans2", but
			// not in the VAT cases.
			bool confPackagesSummarised = ((mActiveVenue.ConfInvoiceSetup != null) && (mActiveVenue.ConfInvoiceSetup.ConfPackagesSummariseBy < 0) && ((int)SdlDB.CurrentApp == runningFromConference));
			// True when the venue's InvoiceSummarisePackages is false and the running application
			// is not the conference one. A row goes to the per-line description branch when this
			// flag or confPackagesSummarised is true, or when its mPackageID is negative.
			// Otherwise the row shows package details taken from SdlCache.RateNames.
			bool packagesSummarised = mActiveVenue.InvoiceSummarisePackages == false && ((int)SdlDB.CurrentApp != runningFromConference);

			// Bookmarks are handled in the order the collection enumerates them; the shared
			// totals, insertNewRow and messageBlockWritten carry over from one bookmark to the
			// next.
			foreach (Microsoft.Office.Interop.Word.Bookmark Bm in pWordApp.ActiveDocument.Bookmarks)
			{
				switch (Bm.Name)
				{

					// Main transaction table. The first pass writes product and levy rows and adds
					// to the shared totals; the second pass appends payment and expense rows below
					// them.
					case "Transactions":
						packagesSummarisedByDay = false;
						// Selecting the bookmark puts the selection where typing starts. The date
						// is typed first and then the code steps right cell by cell, so the
						// bookmark sits in the table cell that receives the first row's date.
						Bm.Select();
						if (!(pTrans == null))
						{
							// Holds one package's monthly rate values and is reused across rows.
							// It is reloaded only when a row's package differs from the rate name
							// of the first loaded value.
							var rateNameStructure = new BrameviaMonthRates();
							foreach (var T in pTrans)
							{
								// Payments and expenses add their tax to salesTax and their amount
								// to expenses; payments also add their amount to payments. Product
								// rows add levies, salesTax, expenses, taxTotal, and revenue
								// (amount less tax). A row with only a levy id adds nothing to the
								// totals in this case. Example: a product with amount 115 and tax
								// 15 adds 100 to revenue and 15 to both salesTax and taxTotal.
								if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
								{
									salesTax += T.mTax;
									expenses += T.mAmount;
									if (T.mPaymentTypeID > 0)
										payments += T.mAmount;
								}
								else if (T.mProductID > 0)
								{
									levies += T.mLevies;
									salesTax += T.mTax;
									expenses += T.mAmount;
									revenue += T.mAmount - T.mTax;
									taxTotal += T.mTax;
								}

								// With "Template4.doc", any row without a product, levy-only rows
								// included, is left out of this table. For other templates a row
								// is written when it has a product id or a levy id. Rows with
								// neither are left to the payment pass.
								if (pDocName == "Template4.doc" && T.mProductID <= 0)
								{
								}
								else if (T.mProductID > 0 || T.mLevyID > 0)
								{
									// Every row after the first is opened by inserting a row below
									// the current cell and stepping one cell right before the date
									// is typed. The first row is typed where the bookmark
									// selection already is.
									if (insertNewRow)
									{
										pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
										pWordApp.Selection.InsertRowsBelow(ref objMissing);
										pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									}

									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
									// Each value is typed with InsertAfter and followed by one
									// MoveRight, so the number of writes and moves per row must
									// match the table's column count.
									pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);

									// The single | evaluates all three operands. This branch
									// writes the row description, followed by the package rate's
									// invoice description when one is found.
									if (T.mPackageID < 0 | packagesSummarised | confPackagesSummarised)
									{
										if (T.mPackageID > 0)
										{
											// The product type decides how a rate value is
											// matched: non-accommodation types match on product
											// id, and all other types match on product type id.
											var transProductTypeId = SdlCache.GetProductTypeID(T.mProductID);
											// The rate values are loaded from the server when
											// empty, or when the first value belongs to another
											// rate name. They are loaded for the month and year of
											// the current row, so a later row in the same package
											// but another month reuses the month already loaded.
											if (rateNameStructure.mRateVals == null || rateNameStructure.mRateVals[0].mRateNameID != T.mPackageID)
												SdlDB.DBServer.LoadMonthRates(ref rateNameStructure, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);

											string rateDescription = "";
											// In this pass only package ids above 1 get a rate
											// description; the payment pass and the other cases
											// test only for a positive package id.
											if (T.mPackageID > 1)
											{
												// Rate descriptions appear only when
												// mayShowPackageDetails allows them for this
												// document type, and never on rows that carry a levy
												// id.
												if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
												{
													if (SdlCache.IsTypeNonAccommodation(transProductTypeId))
													{
														// FirstOrDefault keeps the first match, so only the
														// first rate value for a product supplies the text.
														// With no match the description stays empty and only
														// the row description is written.
														var ratVal = rateNameStructure.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID);
														if (ratVal != null)
															rateDescription = ratVal.mInvoiceDescription;
													}
													else
													{
														// For accommodation types the match is on product
														// type, so every product of that type in the package
														// shows the first rate value of that type.
														var ratVal = rateNameStructure.mRateVals.FirstOrDefault(p => p.mProductTypeID == transProductTypeId);
														if (ratVal != null)
															rateDescription = ratVal.mInvoiceDescription;
													}
												}
											}

											// The cell receives the row description, a line feed,
											// then the rate text. InsertAfter extends the
											// selection over the text it adds, so each Font.Bold
											// assignment applies to everything selected at that
											// moment; -1 turns bold on and 0 turns it off.
											if (!string.IsNullOrEmpty(rateDescription))
											{ //we got a rate with invoice description
												pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
												pWordApp.Selection.Font.Bold = 0;
												pWordApp.Selection.InsertAfter(T.mDescription + "\n");
												pWordApp.Selection.Font.Bold = -1;//set bold
												pWordApp.Selection.InsertAfter(rateDescription);
											}
											else
											{
												pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
												pWordApp.Selection.Font.Bold = 0;
												pWordApp.Selection.InsertAfter(T.mDescription);
											}

										}
										else
										{
											pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
											pWordApp.Selection.Font.Bold = 0;
											pWordApp.Selection.InsertAfter(T.mDescription);
										}
									}
									else
									{
										// Package rows in this branch take their detail text from
										// the first cached rate name that matches mRateNameID, is
										// a package, and has non-empty PackageDetails. With no
										// cache, or no match, only the description is written.
										string packageSummarisedDescription = "";

										packagesSummarisedByDay = mActiveVenue.InvoiceSummarisePackagesByDay;
										if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
										{
											if (SdlCache.RateNames != null)
											{
												foreach (BrameviaRateName rat in SdlCache.RateNames)
												{
													if (rat.RateNameID == T.mRateNameID && rat.IsPackage && !string.IsNullOrEmpty(rat.PackageDetails))
													{
														packageSummarisedDescription = rat.PackageDetails;
														break;
													}
												}
											}
										}

										// The description and a line feed are inserted, the
										// selection moves down one line, and the details are
										// inserted there; bold is cleared after the details.
										if (packageSummarisedDescription.Length > 0)
										{
											pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
											pWordApp.Selection.Font.Bold = -1;
											pWordApp.Selection.InsertAfter(T.mDescription + "\n");
											pWordApp.Selection.Font.Bold = -1;//set bold
											pWordApp.Selection.MoveDown(ref wdLineVar, ref objMissing, ref wdNormalMode);//add the details in a new line
											pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
											pWordApp.Selection.InsertAfter(packageSummarisedDescription);
											pWordApp.Selection.Font.Bold = 0;//reset
										}
										else
										{
											pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
											pWordApp.Selection.InsertAfter(T.mDescription);
										}
									}

									// The amount columns that follow depend on the exact template
									// file name. The comparisons are case-sensitive, so a name
									// differing only in case falls through to the default layout.
									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
									if (pDocName == "Template4.doc" || pDocName == "Template5.doc" || pDocName == "Template6.doc" || pDocName == "Template7.doc")
									{
										switch (pDocName)
										{
											case "Template4.doc":
												// Template4 columns are amount excluding tax,
												// levies, tax, then amount plus levies. Example:
												// amount 115, tax 15 and levies 5 write 100.00,
												// 5.00, 15.00 and 120.00. The currency symbol is
												// prefixed to a custom pattern with group separators
												// and two decimals, so 1234.5 with "$" prints as
												// "$1,234.50" in a culture using comma and point.
												pWordApp.Selection.InsertAfter((T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
												pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
												pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
												pWordApp.Selection.InsertAfter(T.mLevies.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
												pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
												pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;

												pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
												pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
												pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;

												pWordApp.Selection.InsertAfter((T.mAmount + T.mLevies).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
												break;
											case "Template5.doc":
												// Templates 5, 6 and 7 share one layout: quantity,
												// unit price excluding tax, then the full amount
												// including tax.
												pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
												pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
												pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
												//DonT round the excl amounts
												pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / (decimal)(T.mQuantity) : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
												pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
												pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
												pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
												break;
											case "Template6.doc":
												pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
												pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
												pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
												//DonT round the excl amounts
												pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / (decimal)T.mQuantity : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
												pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
												pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
												pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
												break;
											case "Template7.doc":
												pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
												pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
												pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
												//DonT round the excl amounts
												pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / (decimal)T.mQuantity : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
												pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
												pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
												pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
												break;
											default:
												break;
										}
									}
									else
									{
										// Outside templates 4 to 7, an accommodation row on a
										// venue with InvoiceStandardSummary gets an empty quantity
										// cell. Unless the template is Template3, it also gets an
										// empty unit price cell. The cursor still steps over these
										// cells, so the tax and amount columns stay aligned.
										if (mActiveVenue.InvoiceStandardSummary && SdlCache.IsAccommodation(T.mProductID))
											pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
										else
										{
											pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
											pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
										}

										pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
										// Template3 writes two columns, the excluding-tax unit
										// price and the excluding-tax line total. Other templates
										// write the stored mUnitPrice in a single column, so
										// Template3 has one more amount column before tax.
										// Example: amount 115, tax 15, quantity 2 gives 50.00 and
										// 100.00.
										if (pDocName == "Template3.doc")
										{
											//if we are doing template3, i.e. disposable invoice template then we use the total
											pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / (decimal)(T.mQuantity) : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
											pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
											pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
											pWordApp.Selection.InsertAfter((T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
											pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
											pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
										}
										else
										{
											// Switching on a bool repeats the condition used for
											// the quantity cell, so an accommodation row that
											// skipped its quantity also skips its unit price.
											switch (mActiveVenue.InvoiceStandardSummary && SdlCache.IsAccommodation(T.mProductID))
											{
												case true:
													pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
													break;
												case false:
													// mUnitPrice is written as stored; Template3 and
													// templates 5 to 7 derive an excluding-tax price
													// instead.
													pWordApp.Selection.InsertAfter(T.mUnitPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
													pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
													break;
											}
											pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
										}
										// The last two columns are tax and the full amount. No
										// MoveRight follows the amount, so the selection stays in
										// the row's last cell for the next row insert.
										pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
										pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
										pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;

										//add the price --> total price
										pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

									}

									// Set only after a row has been written, so rows skipped by
									// the filters never cause a row to be inserted.
									insertNewRow = true;
								}
							}

							// When product or levy rows were written, one row is inserted below
							// before the payment pass. That pass inserts another row before each
							// payment or expense row it writes.
							if (insertNewRow)
								pWordApp.Selection.InsertRowsBelow(ref objMissing);
							// Second pass, for payments and expenses only, so they sit together
							// below all product and levy rows. Payment rows show mBankDateShort
							// and expense rows mDateEffectiveShort.
							foreach (var T in pTrans)
							{
								if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
								{
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
									if (insertNewRow)
									{
										pWordApp.Selection.InsertRowsBelow(ref objMissing);
										pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									}

									if (T.mPaymentTypeID > 0)
										pWordApp.Selection.InsertAfter(T.mBankDateShort);
									else
										pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);

									// Same description choice as the first pass, including
									// confPackagesSummarised, but without its test that the
									// package id is above 1.
									if (T.mPackageID < 0 | packagesSummarised | confPackagesSummarised)
									{
										if (T.mPackageID > 0)
										{
											int productTypeID = SdlCache.GetProductTypeID(T.mProductID);
											if (rateNameStructure.mRateVals == null || rateNameStructure.mRateVals[0].mRateNameID != T.mPackageID)
												SdlDB.DBServer.LoadMonthRates(ref rateNameStructure, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);

											string rateDesc = "";
											if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
											{
												if (SdlCache.IsTypeNonAccommodation(productTypeID))
												{
													var ratVal = rateNameStructure.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID);
													if (ratVal != null)
														rateDesc = ratVal.mInvoiceDescription;
												}
												else
												{
													var ratVal = rateNameStructure.mRateVals.FirstOrDefault(p => p.mProductTypeID == productTypeID);
													if (ratVal != null)
														rateDesc = ratVal.mInvoiceDescription;
												}
											}

											pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
											if (!string.IsNullOrEmpty(rateDesc))
											{ //we got a rate with invoice description
												pWordApp.Selection.Font.Bold = 0;
												pWordApp.Selection.InsertAfter(T.mDescription + "\n");
												pWordApp.Selection.Font.Bold = -1;//set bold
												pWordApp.Selection.InsertAfter(rateDesc);
											}
											else
											{
												pWordApp.Selection.Font.Bold = 0;
												pWordApp.Selection.InsertAfter(T.mDescription);
											}
										}
										else
										{
											pWordApp.Selection.Font.Bold = 0;
											pWordApp.Selection.InsertAfter(T.mDescription);
										}
									}
									else
									{//packages were summarised -special HTML package details
										string packageSummarisedDesc = "";
										// The summary-by-day flag is only assigned in these cases
										// and is not read anywhere else in this method.
										packagesSummarisedByDay = mActiveVenue.InvoiceSummarisePackagesByDay;

										if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
										{
											if (SdlCache.RateNames != null)
											{
												foreach (BrameviaRateName rat in SdlCache.RateNames)
												{
													if (rat.RateNameID == T.mRateNameID && rat.IsPackage && !string.IsNullOrEmpty(rat.PackageDetails))
													{
														packageSummarisedDesc = rat.PackageDetails;
														break;
													}
												}
											}
										}

										if (packageSummarisedDesc.Length > 0)
										{
											pWordApp.Selection.Font.Bold = -1;//set bold
											pWordApp.Selection.InsertAfter(T.mDescription + "\n");
											pWordApp.Selection.Font.Bold = -1;//set bold
											pWordApp.Selection.MoveDown(ref wdLineVar, ref objMissing, ref wdNormalMode);//add the details in a new line
											pWordApp.Selection.InsertAfter(packageSummarisedDesc);
											pWordApp.Selection.Font.Bold = 0;//reset
										}
										else
										{
											pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
											pWordApp.Selection.InsertAfter(T.mDescription);
										}
									}

									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
									// On Template4, payment and expense rows step over the levies
									// column without writing it, and show the plain amount in the
									// last column instead of amount plus levies.
									if (pDocName == "Template4.doc" || pDocName == "Template5.doc" || pDocName == "Template6.doc" || pDocName == "Template7.doc")
									{
										switch (pDocName)
										{
											case "Template4.doc":
												pWordApp.Selection.InsertAfter((T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
												pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
												pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
												pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
												pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
												pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
												pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
												pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
												break;
											case "Template5.doc":
												pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
												pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
												pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
												pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / (decimal)(T.mQuantity) : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
												pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
												pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
												pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
												break;
											case "Template6.doc":
												pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
												pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
												pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
												pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / (decimal)(T.mQuantity) : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
												pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
												pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
												pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
												break;
											case "Template7.doc":
												pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
												pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
												pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
												pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / (decimal)(T.mQuantity) : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
												pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
												pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
												pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
												break;
											default:
												break;
										}
									}
									else
									{
										// In the default layout, payment and expense rows always
										// write a quantity and mUnitPrice, without the
										// accommodation check used for product rows.
										pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
										pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
										pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
										if (pDocName == "Template3.doc")
										{
											//if we are doing template3, i.e. disposable invoice template then we use the total
											pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / (decimal)(T.mQuantity) : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

											pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
											pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
											pWordApp.Selection.InsertAfter((T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
											pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
											pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
										}
										else
										{
											pWordApp.Selection.InsertAfter(T.mUnitPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
											pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
											pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
										}
										pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
										pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
										pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
										pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

									}
									insertNewRow = true;
								}
							}
						}
						break;

					// All message blocks go into this one bookmark, and each block after the first
					// starts with the two-mark separator. The flag is declared outside the loop,
					// so blocks from a second "Messages" bookmark also begin with it.
					case "Messages":
						{
							Bm.Select();
							// Only the document types listed here get a venue message. Any other
							// type writes no message but can still receive banking details and a
							// cancellation policy below. A null message writes nothing and leaves
							// the flag unchanged.
							switch (pHTMLDocType)
							{
								case HTMLDocType.email:
								case HTMLDocType.unpaidInvoice:
									if (mActiveVenue.InvoiceMessage != null)
									{
										if (messageBlockWritten)
										{
											// Character 13 is a carriage return, which Word treats
											// as a paragraph mark; two of them leave a blank line
											// between blocks.
											pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
											pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
										}
										messageBlockWritten = true;
										pWordApp.Selection.InsertAfter(mActiveVenue.InvoiceMessage);
									}
									break;

								case HTMLDocType.fidelioOrHSFolioInvoice:
								case HTMLDocType.proforma:
									if (mActiveVenue.ProFormaMessage != null)
									{
										if (messageBlockWritten)
										{
											pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
											pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
										}
										messageBlockWritten = true;
										pWordApp.Selection.InsertAfter(mActiveVenue.ProFormaMessage);
									}
									break;
								case HTMLDocType.deposit:
									if (mActiveVenue.DepositMessage != null)
									{
										// Deposit documents read pRes here, so this document type
										// needs a reservation.
										var outstandingDeposit = pRes.DepositAmount;
										var depositDate = pRes.DepositDate;

										var dep = mActiveVenue.DepositMessage;
										// Every "#amount#" is replaced with the reservation's
										// deposit amount and every "#date#" with its deposit date,
										// written as weekday, day, month name and year. The amount
										// format puts a space after the currency symbol, so 500
										// with "$" becomes "$ 500.00".
										dep = dep.Replace("#amount#", outstandingDeposit.ToString(SdlCache.ActiveVenueCurrencySymbol + " 0.00"));
										dep = dep.Replace("#date#", depositDate.ToString("dddd dd MMMM yyyy"));
										if (messageBlockWritten)
										{
											pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
											pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
										}
										messageBlockWritten = true;
										pWordApp.Selection.InsertAfter(dep);
									}
									break;
								case HTMLDocType.waitlist:
									if (mActiveVenue.WaitlistMessage != null)
									{
										if (messageBlockWritten)
										{
											pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
											pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
										}
										messageBlockWritten = true;
										pWordApp.Selection.InsertAfter(mActiveVenue.WaitlistMessage);
									}
									break;
								case HTMLDocType.quotation:
									if (mActiveVenue.QuotationMessage != null)
									{
										if (messageBlockWritten)
										{
											pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
											pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
										}
										messageBlockWritten = true;
										pWordApp.Selection.InsertAfter(mActiveVenue.QuotationMessage);
									}
									break;
							}

							// When banking details may be shown, the separator is written and the
							// flag is set before the fields are checked, so two paragraph marks
							// are added even when no bank field is set.
							if (mayShowBankingDetails(pHTMLDocType))
							{
								if (messageBlockWritten)
								{
									pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
									pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
								}
								messageBlockWritten = true;
								// Each non-empty bank field adds a line holding a label, a tab and
								// the value. If no field is set, the text still equals the bare
								// heading, and only an empty string is inserted.
								string bDetails = "Banking Details";
								if (!string.IsNullOrEmpty(mActiveVenue.BankAccountHolder))
									bDetails += "\nAccount Holder :\t" + mActiveVenue.BankAccountHolder;
								if (!string.IsNullOrEmpty(mActiveVenue.BankName))
									bDetails += "\nBank Name :\t" + mActiveVenue.BankName;
								if (!string.IsNullOrEmpty(mActiveVenue.BankBranchName))
									bDetails += "\nBranch :\t" + mActiveVenue.BankBranchName;
								if (!string.IsNullOrEmpty(mActiveVenue.BankBranchCode))
									bDetails += "\nBranch Code :\t" + mActiveVenue.BankBranchCode;
								if (!string.IsNullOrEmpty(mActiveVenue.BankAccountNumber))
									bDetails += "\nAccount Number :\t" + mActiveVenue.BankAccountNumber;
								if (!string.IsNullOrEmpty(mActiveVenue.BankSwiftCode))
									bDetails += "\nSwift Code :\t" + mActiveVenue.BankSwiftCode;
								if (!(bDetails == null) && !(bDetails == "Banking Details"))
									pWordApp.Selection.InsertAfter(bDetails);
								else
									pWordApp.Selection.InsertAfter("");
							}

							if (mayShowCancellationPolicy(pHTMLDocType))
							{
								// The conference application uses CancellationPolicyConference and
								// any other application uses CancellationPolicy; the chosen text
								// is written under a "Cancellation Policy" heading line. A null
								// policy writes nothing.
								if ((int)SdlDB.CurrentApp == runningFromConference)
								{
									if (!(mActiveVenue.CancellationPolicyConference == null))
									{
										if (messageBlockWritten)
										{
											pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
											pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
										}
										messageBlockWritten = true;
										pWordApp.Selection.InsertAfter("Cancellation Policy\n" + mActiveVenue.CancellationPolicyConference);
									}
								}
								else
								{
									if (!(mActiveVenue.CancellationPolicy == null))
									{
										if (messageBlockWritten)
										{
											pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
											pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
										}
										messageBlockWritten = true;
										pWordApp.Selection.InsertAfter("Cancellation Policy\n" + mActiveVenue.CancellationPolicy);
									}
								}
							}


							Document docu = pWordApp.ActiveDocument;
							object includeFootnotesAndEndnotes = false;
							// Pages are counted after every message block has been inserted,
							// without footnotes and endnotes, so the count includes the text just
							// added.
							int pageCount = docu.ComputeStatistics(WdStatistic.wdStatisticPages, ref includeFootnotesAndEndnotes);

							// On short Template6 and Template7 documents, a page break character
							// is typed at the start of the bookmark, ahead of the messages written
							// into it, so the messages move onto a new page.
							if (pageCount <= 2 && pDocName == "Template6.doc")
							{
								// Re-selecting the bookmark and setting End to Start collapses the
								// selection to the bookmark's start, so TypeText inserts the form
								// feed there instead of replacing the selected text.
								Bm.Select();
								pWordApp.Selection.End = pWordApp.Selection.Start;
								pWordApp.Selection.TypeText("\f");
							}

							if (pageCount <= 2 && pDocName == "Template7.doc")
							{
								Bm.Select();
								pWordApp.Selection.End = pWordApp.Selection.Start;
								pWordApp.Selection.TypeText("\f");
							}

							break;
						}

					// Table of taxed transactions: only rows with non-zero tax appear. Unlike
					// "Transactions", this case resets insertNewRow and paymentRowAdded and keeps
					// its own transTotal. It also uses only packagesSummarised when choosing how
					// descriptions are shown.
					case "TransactionsInclVat":


						packagesSummarisedByDay = false;
						Bm.Select();


						if (!(pTrans == null))
						{
							var rateNameStructure = new BrameviaMonthRates();
							paymentRowAdded = false;
							insertNewRow = false;
							// Sum of the included rows, each rounded to two decimals away from
							// zero before adding. Example: amounts 10.125 and 5.004 add 10.13 and
							// 5.00, for 15.13. The result is written as this table's total.
							decimal transTotal = 0;
							foreach (var T in pTrans)
							{
								if (T.mTax == 0)
								{
									continue;
								}
								// Levy-only rows add to salesTax, expenses, levies and transTotal
								// here, which the "Transactions" case does not do.
								if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
								{
									salesTax += T.mTax;
									expenses += T.mAmount;
									transTotal += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
									if (T.mPaymentTypeID > 0)
										payments += T.mAmount;
								}
								else if (T.mProductID > 0)
								{
									levies += T.mLevies;
									salesTax += T.mTax;
									expenses += T.mAmount;
									transTotal += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
									revenue += T.mAmount - T.mTax;
									taxTotal += T.mTax;
								}
								else if (T.mLevyID > 0)
								{
									salesTax += T.mTax;
									expenses += T.mAmount;
									transTotal += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
									levies += T.mLevies;
								}

								// Each product or levy row ends by inserting a row below and
								// stepping right, so a fresh row is always ready after it.
								// insertNewRow then makes the payment pass insert a further row
								// before each payment.
								if (T.mProductID > 0 || T.mLevyID > 0)
								{

									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
									pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);

									// Only packagesSummarised is tested here;
									// confPackagesSummarised does not affect the VAT tables.
									if (T.mPackageID < 0 | packagesSummarised)
									{

										if (T.mPackageID > 0)
										{
											var transProductTypeId = SdlCache.GetProductTypeID(T.mProductID);
											if (rateNameStructure.mRateVals == null || rateNameStructure.mRateVals[0].mRateNameID != T.mPackageID)
												SdlDB.DBServer.LoadMonthRates(ref rateNameStructure, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);

											string rateDesc = "";
											if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
											{
												if (SdlCache.IsTypeNonAccommodation(transProductTypeId))
												{
													var ratVal = rateNameStructure.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID);
													if (ratVal != null)
														rateDesc = ratVal.mInvoiceDescription;
												}
												else
												{
													var ratVal = rateNameStructure.mRateVals.FirstOrDefault(p => p.mProductTypeID == transProductTypeId);
													if (ratVal != null)
														rateDesc = ratVal.mInvoiceDescription;
												}
											}

											if (!string.IsNullOrEmpty(rateDesc))
											{ //we got a rate with invoice description
												pWordApp.Selection.Font.Bold = 0;
												pWordApp.Selection.InsertAfter(T.mDescription + "\n");
												pWordApp.Selection.Font.Bold = -1;//set bold
												pWordApp.Selection.InsertAfter(rateDesc);
											}
											else
											{
												pWordApp.Selection.Font.Bold = 0;
												pWordApp.Selection.InsertAfter(T.mDescription);
											}
										}
										else
										{
											pWordApp.Selection.Font.Bold = 0;
											pWordApp.Selection.InsertAfter(T.mDescription);
										}
									}
									else
									{

										string packageSummarisedDescription = "";

										packagesSummarisedByDay = mActiveVenue.InvoiceSummarisePackagesByDay;
										if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
										{
											if (SdlCache.RateNames != null)
											{
												foreach (var rat in SdlCache.RateNames)
												{
													if (rat.RateNameID == T.mRateNameID && rat.IsPackage && !string.IsNullOrEmpty(rat.PackageDetails))
													{
														packageSummarisedDescription = rat.PackageDetails;
														break;
													}
												}
											}
										}

										if (packageSummarisedDescription.Length > 0)
										{
											pWordApp.Selection.Font.Bold = -1;//set bold
											pWordApp.Selection.InsertAfter(T.mDescription + "\n");
											pWordApp.Selection.Font.Bold = -1;//set bold
											pWordApp.Selection.MoveDown(ref wdLineVar, ref objMissing, ref wdNormalMode);//add the details in a new line
											pWordApp.Selection.InsertAfter(packageSummarisedDescription);
											pWordApp.Selection.Font.Bold = 0;//reset
										}
										else
										{
											pWordApp.Selection.InsertAfter(T.mDescription);
										}

									}

									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
									// Both VAT tables use one fixed layout for every template:
									// quantity, excluding-tax unit price, tax, then the full
									// amount; pDocName is not consulted.
									pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
									pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / (decimal)(T.mQuantity) : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
									pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;

									pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
									pWordApp.Selection.InsertRowsBelow(ref objMissing);
									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;

									insertNewRow = true;
								}
							}

							// Payment pass over taxed transactions only. insertNewRow is set for
							// every taxed transaction, including ones not written, so a row is
							// inserted before a payment whenever any taxed transaction came before
							// it.
							foreach (var T in pTrans)
							{
								if (T.mTax == 0)
								{
									continue;
								}

								pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
								if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
								{
									if (insertNewRow)
									{
										pWordApp.Selection.InsertRowsBelow(ref objMissing);
										pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
										pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
									}


									if (T.mPaymentTypeID > 0)
									{
										pWordApp.Selection.InsertAfter(T.mBankDateShort);
									}
									else
									{
										pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
									}

									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);

									if (T.mPackageID < 0 | packagesSummarised)
									{

										if (T.mPackageID > 0)
										{
											var transProductTypeId = SdlCache.GetProductTypeID(T.mProductID);
											if (rateNameStructure.mRateVals == null || rateNameStructure.mRateVals[0].mRateNameID != T.mPackageID)
												SdlDB.DBServer.LoadMonthRates(ref rateNameStructure, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);

											string rateDesc = "";
											if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
											{
												if (SdlCache.IsTypeNonAccommodation(transProductTypeId))
												{
													var ratVal = rateNameStructure.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID);
													if (ratVal != null)
														rateDesc = ratVal.mInvoiceDescription;
												}
												else
												{
													var ratVal = rateNameStructure.mRateVals.FirstOrDefault(p => p.mProductTypeID == transProductTypeId);
													if (ratVal != null)
														rateDesc = ratVal.mInvoiceDescription;
												}
											}

											if (!string.IsNullOrEmpty(rateDesc))
											{ //we got a rate with invoice description
												pWordApp.Selection.Font.Bold = 0;
												pWordApp.Selection.InsertAfter(T.mDescription + "\n");
												pWordApp.Selection.Font.Bold = -1;//set bold
												pWordApp.Selection.InsertAfter(rateDesc);
											}
											else
											{
												pWordApp.Selection.Font.Bold = 0;
												pWordApp.Selection.InsertAfter(T.mDescription);
											}
										}
										else
										{
											pWordApp.Selection.Font.Bold = 0;
											pWordApp.Selection.InsertAfter(T.mDescription);
										}
									}
									else
									{//packages were summarised -special HTML package details
										string packageSummarisedDesc = "";
										packagesSummarisedByDay = mActiveVenue.InvoiceSummarisePackagesByDay;

										if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
										{
											if (SdlCache.RateNames != null)
											{
												foreach (BrameviaRateName rat in SdlCache.RateNames)
												{
													if (rat.RateNameID == T.mRateNameID && rat.IsPackage && !string.IsNullOrEmpty(rat.PackageDetails))
													{
														packageSummarisedDesc = rat.PackageDetails;
														break;
													}
												}
											}
										}

										if (packageSummarisedDesc.Length > 0)
										{
											pWordApp.Selection.Font.Bold = -1;//set bold
											pWordApp.Selection.InsertAfter(T.mDescription + "\n");
											pWordApp.Selection.Font.Bold = -1;//set bold
											pWordApp.Selection.MoveDown(ref wdLineVar, ref objMissing, ref wdNormalMode);//add the details in a new line
											pWordApp.Selection.InsertAfter(packageSummarisedDesc);
											pWordApp.Selection.Font.Bold = 0;//reset
										}
										else
										{
											pWordApp.Selection.InsertAfter(T.mDescription);
										}
									}

									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
									pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
									pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / (decimal)(T.mQuantity) : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
									pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;

									pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
									// Marks that the cursor ended in a written payment row, which
									// decides how many cell moves lead to the total below.
									paymentRowAdded = true;
								}
								insertNewRow = true;
							}

							// When no payment or expense row was written, five cell moves are made
							// first, then six more reach the cell for the total. These counts are
							// tied to the template table's columns, so adding or removing a column
							// moves where the total lands.
							if (!paymentRowAdded)
							{
								//no payment rows were added, move on to the totals fields
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
							}
							//we are on the work table subtotals
							pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
							pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
							pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
							pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
							pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
							pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
							// balance holds this table's rounded total only until another case
							// assigns it; the "TranSummary" case does not read it.
							balance = transTotal;

							pWordApp.Selection.InsertAfter(balance.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
						}
						break;
					// Mirror of the taxed table for transactions with zero tax, so each
					// transaction matches exactly one of the two filters. After the optional five
					// moves, only three more reach this table's total cell.
					case "TransactionsExclVate":


						packagesSummarisedByDay = false;
						Bm.Select();


						if (!(pTrans == null))
						{
							var rateNameStructure = new BrameviaMonthRates();
							paymentRowAdded = false;
							insertNewRow = false;
							decimal transTotal = 0;
							foreach (var T in pTrans)
							{
								if (T.mTax != 0)//do not add transactions to vat document
								{
									continue;
								}
								if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
								{
									salesTax += T.mTax;
									expenses += T.mAmount;
									transTotal += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
									if (T.mPaymentTypeID > 0)
										payments += T.mAmount;
								}
								else if (T.mProductID > 0)
								{
									levies += T.mLevies;
									salesTax += T.mTax;
									expenses += T.mAmount;
									transTotal += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
									revenue += T.mAmount - T.mTax;
									taxTotal += T.mTax;
								}
								else if (T.mLevyID > 0)
								{
									salesTax += T.mTax;
									expenses += T.mAmount;
									transTotal += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
									levies += T.mLevies;
								}

								if (T.mProductID > 0 || T.mLevyID > 0)
								{
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
									pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);

									if (T.mPackageID < 0 | packagesSummarised)
									{

										if (T.mPackageID > 0)
										{
											var transProductTypeId = SdlCache.GetProductTypeID(T.mProductID);
											if (rateNameStructure.mRateVals == null || rateNameStructure.mRateVals[0].mRateNameID != T.mPackageID)
												SdlDB.DBServer.LoadMonthRates(ref rateNameStructure, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);

											string rateDesc = "";
											if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
											{
												if (SdlCache.IsTypeNonAccommodation(transProductTypeId))
												{
													var ratVal = rateNameStructure.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID);
													if (ratVal != null)
														rateDesc = ratVal.mInvoiceDescription;
												}
												else
												{
													var ratVal = rateNameStructure.mRateVals.FirstOrDefault(p => p.mProductTypeID == transProductTypeId);
													if (ratVal != null)
														rateDesc = ratVal.mInvoiceDescription;
												}
											}

											if (!string.IsNullOrEmpty(rateDesc))
											{ //we got a rate with invoice description
												pWordApp.Selection.Font.Bold = 0;
												pWordApp.Selection.InsertAfter(T.mDescription + "\n");
												pWordApp.Selection.Font.Bold = -1;//set bold
												pWordApp.Selection.InsertAfter(rateDesc);
											}
											else
											{
												pWordApp.Selection.Font.Bold = 0;
												pWordApp.Selection.InsertAfter(T.mDescription);
											}
										}
										else
										{
											pWordApp.Selection.Font.Bold = 0;
											pWordApp.Selection.InsertAfter(T.mDescription);
										}
									}
									else
									{

										string packageSummarisedDescription = "";

										packagesSummarisedByDay = mActiveVenue.InvoiceSummarisePackagesByDay;
										if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
										{
											if (SdlCache.RateNames != null)
											{
												foreach (var rat in SdlCache.RateNames)
												{
													if (rat.RateNameID == T.mRateNameID && rat.IsPackage && !string.IsNullOrEmpty(rat.PackageDetails))
													{
														packageSummarisedDescription = rat.PackageDetails;
														break;
													}
												}
											}
										}

										if (packageSummarisedDescription.Length > 0)
										{
											pWordApp.Selection.Font.Bold = -1;//set bold
											pWordApp.Selection.InsertAfter(T.mDescription + "\n");
											pWordApp.Selection.Font.Bold = -1;//set bold
											pWordApp.Selection.MoveDown(ref wdLineVar, ref objMissing, ref wdNormalMode);//add the details in a new line
											pWordApp.Selection.InsertAfter(packageSummarisedDescription);
											pWordApp.Selection.Font.Bold = 0;//reset
										}
										else
										{
											pWordApp.Selection.InsertAfter(T.mDescription);
										}

									}

									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
									pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
									pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / (decimal)(T.mQuantity) : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
									pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;

									pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
									pWordApp.Selection.InsertRowsBelow(ref objMissing);
									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;

									insertNewRow = true;
								}
							}

							foreach (var T in pTrans)
							{
								// The same zero-tax filter as the first pass, so payment rows with
								// tax never appear in this table.
								if (T.mTax != 0)
								{
									continue;
								}
								pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
								if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
								{
									if (insertNewRow)
									{
										pWordApp.Selection.InsertRowsBelow(ref objMissing);
										pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
										pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									}


									if (T.mPaymentTypeID > 0)
									{
										pWordApp.Selection.InsertAfter(T.mBankDateShort);
									}
									else
									{
										pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
									}

									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);

									if (T.mPackageID < 0 | packagesSummarised)
									{

										if (T.mPackageID > 0)
										{
											var transProductTypeId = SdlCache.GetProductTypeID(T.mProductID);
											if (rateNameStructure.mRateVals == null || rateNameStructure.mRateVals[0].mRateNameID != T.mPackageID)
												SdlDB.DBServer.LoadMonthRates(ref rateNameStructure, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);

											string rateDesc = "";
											if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
											{
												if (SdlCache.IsTypeNonAccommodation(transProductTypeId))
												{
													var ratVal = rateNameStructure.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID);
													if (ratVal != null)
														rateDesc = ratVal.mInvoiceDescription;
												}
												else
												{
													var ratVal = rateNameStructure.mRateVals.FirstOrDefault(p => p.mProductTypeID == transProductTypeId);
													if (ratVal != null)
														rateDesc = ratVal.mInvoiceDescription;
												}
											}

											if (!string.IsNullOrEmpty(rateDesc))
											{ //we got a rate with invoice description
												pWordApp.Selection.Font.Bold = 0;
												pWordApp.Selection.InsertAfter(T.mDescription + "\n");
												pWordApp.Selection.Font.Bold = -1;//set bold
												pWordApp.Selection.InsertAfter(rateDesc);
											}
											else
											{
												pWordApp.Selection.Font.Bold = 0;
												pWordApp.Selection.InsertAfter(T.mDescription);
											}

										}
										else
										{
											pWordApp.Selection.Font.Bold = 0;
											pWordApp.Selection.InsertAfter(T.mDescription);
										}
									}
									else
									{//packages were summarised -special HTML package details
										string packageSummarisedDesc = "";
										packagesSummarisedByDay = mActiveVenue.InvoiceSummarisePackagesByDay;

										if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
										{
											if (SdlCache.RateNames != null)
											{
												foreach (BrameviaRateName rat in SdlCache.RateNames)
												{
													if (rat.RateNameID == T.mRateNameID && rat.IsPackage && !string.IsNullOrEmpty(rat.PackageDetails))
													{
														packageSummarisedDesc = rat.PackageDetails;
														break;
													}
												}
											}
										}

										if (packageSummarisedDesc.Length > 0)
										{
											pWordApp.Selection.Font.Bold = -1;//set bold
											pWordApp.Selection.InsertAfter(T.mDescription + "\n");
											pWordApp.Selection.Font.Bold = -1;//set bold
											pWordApp.Selection.MoveDown(ref wdLineVar, ref objMissing, ref wdNormalMode);//add the details in a new line
											pWordApp.Selection.InsertAfter(packageSummarisedDesc);
											pWordApp.Selection.Font.Bold = 0;//reset
										}
										else
										{
											pWordApp.Selection.InsertAfter(T.mDescription);
										}
									}

									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
									pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
									pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / (decimal)(T.mQuantity) : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
									pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
									pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
									pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;

									pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
									paymentRowAdded = true;
								}
								insertNewRow = true;
							}

							// Same cursor rule as the taxed table. Fewer final moves are made
							// here, so the total lands in this template table's own total cell.
							if (!paymentRowAdded)
							{
								//no payment rows were added, move on to the totals fields
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
							}
							//move to work table subtotals
							pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
							pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
							pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
							balance = transTotal;

							pWordApp.Selection.InsertAfter(balance.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
						}
						break;
					// Totals block. Every amount and tax is rounded to two decimals away from zero
					// before summing. Example: a taxed row of 115 with tax 15, an untaxed product
					// of 50, and an untaxed levy of 10 give levyTotal 10, productTotal 60 − 10 =
					// 50, productVatTotal 115, productExcl 100, balance 15, grandTotal 175 and
					// totalExclLevies 165.
					case "TotalsForZim":
						Bm.Select();

						decimal levyTotal = 0;
						decimal totalExclLevies = 0;
						decimal productTotal = 0;
						decimal productVatTotal = 0;
						decimal grandTotal = 0;
						decimal productExcl = 0;

						// With no transactions the bookmark is selected and left empty; break
						// leaves the switch, not the loop.
						if (pTrans == null)
							break;

						foreach (var T in pTrans)
						{
							if (T.mLevyID > 0)
							{
								levyTotal += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
							}

							// A row counts here only when both its tax and its levy taxes are zero
							// or negative. A non-levy row with no tax but positive mLevyTaxes adds
							// to none of the three sums.
							if (T.mTax <= 0 && T.mLevyTaxes <= 0)
							{
								productTotal += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);


							}

							if (T.mTax > 0)
							{
								productVatTotal += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
								productExcl += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero) - Math.Round(T.mTax, 2, MidpointRounding.AwayFromZero);
							}
						}

						// Subtracting levyTotal takes levy amounts out of productTotal, and
						// grandTotal adds them back. grandTotal therefore equals productVatTotal
						// plus productTotal as it stood before the subtraction, and productTotal
						// can go negative when taxed levies exist.
						productTotal -= levyTotal;
						grandTotal = productVatTotal + productTotal + levyTotal;
						// Rounded amount total minus the total of (rounded amount − rounded tax),
						// which equals the sum of rounded taxes on taxed rows.
						balance = productVatTotal - productExcl;
						// Both handled groups of document types write the same seven values, with
						// three cell moves between each: excluding amount, tax, taxed total,
						// untaxed total, total excluding levies, levy total and grand total. Other
						// document types leave this block empty.
						switch (pHTMLDocType)
						{

							case HTMLDocType.email:
							case HTMLDocType.unpaidInvoice:
								pWordApp.Selection.InsertAfter(productExcl.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.InsertAfter(balance.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.InsertAfter(productVatTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.InsertAfter(productTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								totalExclLevies = grandTotal - levyTotal;
								pWordApp.Selection.InsertAfter(totalExclLevies.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.InsertAfter(levyTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.InsertAfter(grandTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
								break;

							case HTMLDocType.fidelioOrHSFolioInvoice:
							case HTMLDocType.proforma:
								pWordApp.Selection.InsertAfter(productExcl.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.InsertAfter(balance.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.InsertAfter(productVatTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.InsertAfter(productTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								totalExclLevies = grandTotal - levyTotal;
								pWordApp.Selection.InsertAfter(totalExclLevies.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.InsertAfter(levyTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.InsertAfter(grandTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
								break;

						}

						break;

					// Summary block built from the running totals left by earlier cases, plus a
					// pass over expenses.
					case "TranSummary":

						Bm.Select();

						int levyCount = 0;
						if (!(pTrans == null))
						{
							foreach (var T in pTrans)
							{
								// Expense rows add their excluding-tax amount to expensesExcl and
								// their tax to taxTotal, on top of any product tax the transaction
								// cases already put there.
								if (T.mExpenseTypeID > 0)
								{
									expensesExcl += T.mAmount - T.mTax;
									taxTotal += T.mTax;
								}
							}
						}

						// First row: expenses less sales tax, levies, sales tax, then expenses
						// plus levies, each formatted by getAmountString. Example: after
						// "Transactions" saw one product of 115 with tax 15 and levies 5, this
						// writes 100, 5, 15 and 120.
						pWordApp.Selection.InsertAfter(getAmountString(expenses - salesTax));
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.InsertAfter(getAmountString(levies));
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.InsertAfter(getAmountString(salesTax));
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.InsertAfter(getAmountString(expenses + levies));
						// Each labelled line is reached by moving down a line and one cell left.
						// The label is typed there, and one MoveRight puts its amount in the next
						// cell.
						pWordApp.Selection.MoveDown(ref wdLineVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.MoveLeft(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.InsertAfter("Sales Excl");
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.InsertAfter(getAmountString(revenue));
						pWordApp.Selection.MoveDown(ref wdLineVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.MoveLeft(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.InsertAfter("Expenses Excl");
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.InsertAfter(getAmountString(expensesExcl));

						if (!(pTrans == null))
						{
							// Ids of levies already handled, so each levy id gives at most one row
							// however many transactions carry it.
							var levyDic = new List<int>();
							foreach (var T in pTrans)
							{
								var temporaryLevyId = -1;
								decimal levyAmount = 0;
								// Every levy on T that is not yet written is summed across all
								// transactions and goes on a row of its own.
								foreach (var trx in T.mTransacts)
								{
									if (trx.LevyID > 0)
									{
										if (levyDic.Contains(trx.LevyID)) //This levy was used before
										{
											continue;
										}
										temporaryLevyId = trx.LevyID;
										levyAmount = 0;
										levyDic.Add(trx.LevyID);

										foreach (var otherTran in pTrans)
										{
											foreach (var otherTrx in otherTran.mTransacts)
											{
												if (otherTrx.LevyID == trx.LevyID)
												{
													// Example: levy id 7 on two transactions with
													// amounts 3 and 4 gives one row showing the levy's
													// name and 7.
													levyAmount = levyAmount + otherTrx.Amount;
												}
											}
										}//Second foreach to check for all trans relating to a levy type

										// Each new levy gets its own row. Zero or negative levy sums get
										// no row, but their ids stay marked as written.
										if (levyAmount > 0)
										{
											levyCount = levyCount + 1;
											// Each summary row is added the same way. A row is
											// inserted below, the cursor steps one cell left and
											// then four right, the label is typed, and one more
											// step right takes the amount. This keeps labels and
											// amounts in the same two columns on every added row.
											pWordApp.Selection.InsertRowsBelow(ref objMissing);
											pWordApp.Selection.MoveLeft(ref wdCellVar, ref objMissing, ref wdNormalMode);
											pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
											pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
											pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
											pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
											pWordApp.Selection.InsertAfter(SdlCache.GetLevyName(temporaryLevyId));
											pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
											pWordApp.Selection.InsertAfter(getAmountString(levyAmount));
										}
									}
								}
							}
						}
						pWordApp.Selection.InsertRowsBelow(ref objMissing);
						pWordApp.Selection.MoveLeft(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						// The tax row shows taxTotal, which by now holds product tax from the
						// transaction cases plus the expense tax added above.
						pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.InsertAfter(getAmountString(taxTotal));
						pWordApp.Selection.InsertRowsBelow(ref objMissing);
						pWordApp.Selection.MoveLeft(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.InsertAfter("Sub - Total");
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						// Continuing the example with no expenses: revenue 100 + expensesExcl 0 +
						// taxTotal 15 + levies 5 gives a sub-total of 120.
						pWordApp.Selection.InsertAfter(getAmountString(revenue + expensesExcl + taxTotal + levies));
						pWordApp.Selection.InsertRowsBelow(ref objMissing);
						pWordApp.Selection.MoveLeft(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.InsertAfter("Payments");
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.InsertAfter(getAmountString(payments));
						pWordApp.Selection.InsertRowsBelow(ref objMissing);
						pWordApp.Selection.MoveLeft(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						pWordApp.Selection.InsertAfter("Balance");
						pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
						// The balance row shows expenses plus levies, the same value as the last
						// cell of the first summary row.
						pWordApp.Selection.InsertAfter(getAmountString(expenses + levies));

						break;

					// Plain table of every transaction, with no filtering and no totals. Each row
					// holds date, description, quantity, unit price and amount. Amounts here
					// include tax, so 115 with quantity 2 gives a unit price of 57.50.
					case "TRans2":
						packagesSummarisedByDay = false;
						Bm.Select();
						if (!(pTrans == null))
						{
							var rateNameStructure = new BrameviaMonthRates();
							foreach (var T in pTrans)
							{
								pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
								pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);

								// Same description choice as "Transactions", including
								// confPackagesSummarised, but without the test that the package id
								// is above 1.
								if (T.mPackageID < 0 | packagesSummarised | confPackagesSummarised)
								{

									if (T.mPackageID > 0)
									{
										var transProductTypeId = SdlCache.GetProductTypeID(T.mProductID);
										if (rateNameStructure.mRateVals == null || rateNameStructure.mRateVals[0].mRateNameID != T.mPackageID)
											SdlDB.DBServer.LoadMonthRates(ref rateNameStructure, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);


										string rateDesc = "";
										if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
										{
											if (SdlCache.IsTypeNonAccommodation(transProductTypeId))
											{
												var ratVal = rateNameStructure.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID);
												if (ratVal != null)
													rateDesc = ratVal.mInvoiceDescription;
											}
											else
											{
												var ratVal = rateNameStructure.mRateVals.FirstOrDefault(p => p.mProductTypeID == transProductTypeId);
												if (ratVal != null)
													rateDesc = ratVal.mInvoiceDescription;
											}
										}

										if (!string.IsNullOrEmpty(rateDesc))
										{ //we got a rate with invoice description
											pWordApp.Selection.Font.Bold = 0;
											pWordApp.Selection.InsertAfter(T.mDescription + "\n");
											pWordApp.Selection.Font.Bold = -1;//set bold
											pWordApp.Selection.InsertAfter(rateDesc);
										}
										else
										{
											pWordApp.Selection.Font.Bold = 0;
											pWordApp.Selection.InsertAfter(T.mDescription);
										}
									}
									else
									{
										pWordApp.Selection.Font.Bold = 0;
										pWordApp.Selection.InsertAfter(T.mDescription);
									}
								}
								else
								{ //packages were summarised -special HTML package details
									string packageSummarisedDesc = "";
									packagesSummarisedByDay = mActiveVenue.InvoiceSummarisePackagesByDay;
									if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
									{
										if (SdlCache.RateNames != null)
										{
											foreach (BrameviaRateName rat in SdlCache.RateNames)
											{
												if (rat.RateNameID == T.mRateNameID && rat.IsPackage && !string.IsNullOrEmpty(rat.PackageDetails))
												{
													packageSummarisedDesc = rat.PackageDetails;
													break;
												}
											}
										}
									}

									if (packageSummarisedDesc.Length > 0)
									{
										pWordApp.Selection.Font.Bold = -1;//set bold
										pWordApp.Selection.InsertAfter(T.mDescription + "\n");
										pWordApp.Selection.Font.Bold = -1;//set bold
										pWordApp.Selection.MoveDown(ref wdLineVar, ref objMissing, ref wdNormalMode);//add the details in a new line
										pWordApp.Selection.InsertAfter(packageSummarisedDesc);
										pWordApp.Selection.Font.Bold = 0;//reset
									}
									else
									{
										pWordApp.Selection.InsertAfter(T.mDescription);
									}
								}

								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
								pWordApp.Selection.InsertAfter(T.mQuantity.ToString());
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
								// A tab is typed before each amount in this layout.
								pWordApp.Selection.InsertAfter("\t");
								pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? T.mAmount / (decimal)T.mQuantity : T.mAmount).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
								pWordApp.Selection.InsertAfter("\t");
								pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

								// Every row, the last one included, is followed by an inserted row
								// and a step right, so the table ends with one row left empty.
								pWordApp.Selection.InsertRowsBelow(ref objMissing);
								pWordApp.Selection.MoveRight(ref wdCellVar, ref objMissing, ref wdNormalMode);
								pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
							}
						}
						break;
				}
			}

			// The balance passed here comes from getBalance(pTrans), not from the balance variable
			// assigned by the totals cases.
			addHyperlinks(pWordApp, pRes, getBalance(pTrans), pAccountID, pContactID);

			// The caller gets back the same application object, whose active document now holds
			// all the inserted text and rows.
			return pWordApp;
		}
	}
}
