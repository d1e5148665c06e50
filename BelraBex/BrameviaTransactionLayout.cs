/*
 * Turns a reservation's transactions into display rows for a folio or invoice, grouping and
 * totalling them according to the transaction view mode and the static switches on
 * BrameviaInvoiceLayout. The constructor walks the transaction array once per grouping rule.
 * Before it starts a new row it asks transactionExist or one of the productExist, levyExist,
 * paymentExist and expenseExist overloads whether an existing row already covers that transaction
 * or key. packDispInfo then fills each row from its transactions, and doSorting reorders the rows
 * for the one-per-line view. The static filterTransArray and showCommsOnGuest overloads pick which
 * transactions belong on a guest invoice or an account invoice before a layout is built. loadGroup
 * reads the group's member reservations from the database so that packDispInfo can show a room
 * name for each member.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using JalvaVel;
using static BelraBex.Structs;

namespace BelraBex {
	/// <summary>
	/// An instance is built once from a transaction array and is read through Transactions; every
	/// grouping helper works on the shared mTransactions list while the constructor is still
	/// filling it.
	/// </summary>
	public class BrameviaTransactionLayout {
		#region consts & structs
		/// <summary>
		/// filterTransArray acts only on Guest, PFGuest, Account and PFAccount; for the other
		/// values it adds nothing.
		/// </summary>
		public enum InvoiceType {
			Guest			= 0,
			Account			= 1,
			Custom			= 2,
			PFGuest			= 3,
			PFAccount		= 4,
			PFCustom		= 5,
			PFDeposit		= 6,
			PFDepositAcc	= 7,
		}
		/// <summary>
		/// One display row on a folio. The constructor and addRow refer to these fields by name, in
		/// doSorting's RowFilter and Sort strings and in addRow's name comparisons, so renaming a
		/// field means updating those strings as well.
		/// </summary>
		public struct sTransDispInfo {
			public int mReservationID;
			public int mOriginalReservationID;
			/// <summary>
			/// Holds the single transaction's ID only in the one-line-per-item view; packDispInfo
			/// sets it to -1 for grouped rows.
			/// </summary>
			public int mTransactionID;
			public int mAccountID;
			public int mContactID;
			public int mProductID;
			public int mLevyID;
			public int mPaymentTypeID;
			public int mExpenseTypeID;
			public int mPackageID;
			public DateTime mDateEffective;
			public DateTime mDateCapture;
			public string mBankDateShort;
			public string mDateEffectiveShort;
			public string mDateCaptureShort;
			public string mDateEffectiveLong;
			public string mDateCaptureLong;
			public string mRoom;
			public string mName;
			public string mDescription;
			public string mAllocated;
			public short mQuantity;
			public decimal mTax;
			public decimal mAmount;
			public decimal mUnitPrice;
			public string mUser;
			public string mReceipt;
			public string mInvoice;
			/// <summary>
			/// The transactions this row summarises. transactionExist searches these lists, not
			/// mTransactionID, so duplicate detection still works on grouped rows.
			/// </summary>
			public ArrayList mTransacts;
		}
		#endregion

		#region variables
		/// <summary>
		/// Chooses the grouping branch in the constructor and the description rules in
		/// packDispInfo.
		/// </summary>
		SdlDB.TransactionViewConsts mTransView	= SdlDB.TransactionViewConsts.OnePerlinePerItem;
		/// <summary>
		/// Stays null if the constructor gets a null or empty array; otherwise it holds the
		/// sTransDispInfo rows, stored boxed.
		/// </summary>
		ArrayList					mTransactions	= null;
		/// <summary>
		/// Pairs of reservation ID and product ID for the members of the group reservation, filled
		/// by loadGroup and read by getRoomName.
		/// </summary>
		groupDetails[]				mGroupDetails	= null;
		BrameviaReservation				mRes			= null;
		#endregion

		#region properties
		/// <summary>
		/// Returns null when the layout was built from a null or empty transaction array.
		/// </summary>
		public ArrayList Transactions {
			get { return mTransactions; }
		}
		#endregion

		#region constructor
		/// <summary>
		/// Builds mTransactions from pTranArr. Rows that group several transactions always take
		/// their key from the first matching transaction at index i and collect matches only from i
		/// onwards. The matching *Exist check then stops every later transaction with the same key
		/// from starting a second row.
		/// </summary>
		public BrameviaTransactionLayout(SdlDB.TransactionViewConsts pTransView, BrameviaReservation pRes, BrameviaTransaction[] pTranArr) {
			sTransDispInfo	info;

			// On an empty array mRes is also left unset, and mTransactions stays null.
			if (pTranArr == null || pTranArr.Length <= 0) return;
			mRes			= pRes;
			mTransView		= pTransView;
			// This has to run before any packDispInfo call, because packDispInfo reads
			// mGroupDetails to name the room of each member reservation.
			if (mRes.GroupReservationFolio > 0)
				loadGroup(mRes.GroupReservationFolio);
			mTransactions	= new ArrayList(pTranArr.Length);
			switch (mTransView) {
				case JalvaVel.SdlDB.TransactionViewConsts.OnePerlinePerItem:
					// One row per transaction, with no grouping and no sorting.
					for (int i = 0; i < pTranArr.Length; i++) {
						info				= new sTransDispInfo();
						info.mTransacts		= new ArrayList(1);
						info.mTransacts.Add(pTranArr[i]);
						// info is an out argument, so packDispInfo rebuilds every field. The list
						// it was given as translist is what ends up in mTransacts.
						packDispInfo(out info, pTranArr[i], info.mTransacts, false);
						mTransactions.Add(info);
					}
					break;
				case SdlDB.TransactionViewConsts.OnePerline:
					//Package
					if (BrameviaInvoiceLayout.SummarisePackages) {
						// Package pass: the first package transaction that no row covers yet
						// gathers every later transaction with the same package, reservation,
						// account and contact into one package row.
						for (int i = 0; i < pTranArr.Length; i++) {
							// With SummariseByDay, a package transaction from a later day is not
							// gathered by the earlier row, so it fails transactionExist and starts
							// its own row.
							if (pTranArr[i].isPackage(pTranArr[i].PackageID) && !transactionExist(pTranArr[i].TransactionID)) {
								info			= new sTransDispInfo();
								info.mTransacts	= new ArrayList();
								for (int x = i; x < pTranArr.Length; x++) {
									if (pTranArr[x].PackageID == pTranArr[i].PackageID && pTranArr[x].ReservationID == pTranArr[i].ReservationID && pTranArr[x].AccountID == pTranArr[i].AccountID && pTranArr[x].ContactID == pTranArr[i].ContactID) {
										// When levies are excluded they are left out of the
										// package row and get their own rows below.
										if (BrameviaInvoiceLayout.ExclLevyFromPackage && pTranArr[x].LevyID > 0) continue;
										if (BrameviaInvoiceLayout.SummariseByDay) {
											// This compares DateEffective exactly, time included,
											// whereas the product and levy grouping below compares
											// only .Date.
											if (pTranArr[x].DateEffective == pTranArr[i].DateEffective)
												info.mTransacts.Add(pTranArr[x]);
										} else {
											info.mTransacts.Add(pTranArr[x]);
										}
									}
								}
								// isPackage true makes the row show the package name and a unit
								// price of the total divided by getPackageCount.
								packDispInfo(out info, pTranArr[i], info.mTransacts, true);
								mTransactions.Add(info);
								// Gives each levy of this package group its own row.
								// transactionExist stops a levy that is already shown from being
								// added twice.
								if (BrameviaInvoiceLayout.ExclLevyFromPackage) {
									for (int x = i; x < pTranArr.Length; x++) {
										if (pTranArr[x].PackageID == pTranArr[i].PackageID && pTranArr[x].ReservationID == pTranArr[i].ReservationID && pTranArr[x].AccountID == pTranArr[i].AccountID && pTranArr[x].ContactID == pTranArr[i].ContactID) {
											if (pTranArr[x].LevyID > 0 && !transactionExist(pTranArr[x].TransactionID)) {
												info				= new sTransDispInfo();
												info.mTransacts		= new ArrayList(1);
												info.mTransacts.Add(pTranArr[x]);
												packDispInfo(out info, pTranArr[x], info.mTransacts, false);
												mTransactions.Add(info);
											}
										}
									}
								}
							}
						}
					}
					// Day summary: products and levies are grouped per effective day, payments and
					// expenses per capture day, each also keyed by reservation, account, contact
					// and unit price.
					if (BrameviaInvoiceLayout.SummariseByDay) {
						for (int i = 0; i < pTranArr.Length; i++) {
							// Package transactions are skipped here only when the package pass
							// above has already shown them.
							if (pTranArr[i].isPackage(pTranArr[i].PackageID) && BrameviaInvoiceLayout.SummarisePackages) continue;
							if (pTranArr[i].ProductID > 0) {
								// Products that an invoice layout entry names, by product or by
								// product type, are never merged and get one row per transaction.
								if (mayBeSummarised(pTranArr[i].ProductID)) {
									// Example: A and B are product 5 on day 1 at 100, and C is
									// product 5 on day 2 at 100. At A no row exists, so A and B
									// are gathered together. At B productExist is true, so B is
									// skipped. At C no day-2 row exists, so C gets its own row.
									if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID, pTranArr[i].DateEffective, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice)) {
										info			= new sTransDispInfo();
										info.mTransacts	= new ArrayList();
										for (int x = i; x < pTranArr.Length; x++) {
											if (pTranArr[x].isPackage(pTranArr[x].PackageID) && BrameviaInvoiceLayout.SummarisePackages) continue;
											if (pTranArr[x].ProductID == pTranArr[i].ProductID && pTranArr[x].DateEffective.Date == pTranArr[i].DateEffective.Date && pTranArr[x].ReservationID == pTranArr[i].ReservationID && pTranArr[x].AccountID == pTranArr[i].AccountID && pTranArr[x].ContactID == pTranArr[i].ContactID && pTranArr[x].UnitPrice == pTranArr[i].UnitPrice) {
												info.mTransacts.Add(pTranArr[x]);
											}
										}
										packDispInfo(out info, pTranArr[i], info.mTransacts, false);
										mTransactions.Add(info);
									}
								} else {
									// One row for a product that may not be summarised.
									info			= new sTransDispInfo();
									info.mTransacts	= new ArrayList(1);
									info.mTransacts.Add(pTranArr[i]);
									packDispInfo(out info, pTranArr[i], info.mTransacts, false);
									mTransactions.Add(info);
								}
							}
							// Levies are grouped whatever mayBeSummarised says. A transaction with
							// both a product and a levy ID can therefore appear in a product row
							// and in a levy row.
							if (pTranArr[i].LevyID > 0) {
								if (!levyExist(pTranArr[i].LevyID, pTranArr[i].PackageID, pTranArr[i].DateEffective, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice)) {
									info			= new sTransDispInfo();
									info.mTransacts	= new ArrayList();
									for (int x = i; x < pTranArr.Length; x++) {
										if (pTranArr[x].isPackage(pTranArr[x].PackageID) && BrameviaInvoiceLayout.SummarisePackages) continue;
										if (pTranArr[x].LevyID == pTranArr[i].LevyID && pTranArr[x].DateEffective.Date == pTranArr[i].DateEffective.Date && pTranArr[x].ReservationID == pTranArr[i].ReservationID && pTranArr[x].AccountID == pTranArr[i].AccountID && pTranArr[x].ContactID == pTranArr[i].ContactID && pTranArr[x].UnitPrice == pTranArr[i].UnitPrice) {
											info.mTransacts.Add(pTranArr[x]);
										}
									}
									packDispInfo(out info, pTranArr[i], info.mTransacts, false);
									mTransactions.Add(info);
								}
							}
							// Payments match on DateCreated. paymentExist compares it with
							// mDateCapture, which packDispInfo takes from the first transaction's
							// DateCreated.Date.
							if (pTranArr[i].PaymentTypeID > 0) {
								if (!paymentExist(pTranArr[i].PaymentTypeID, pTranArr[i].PackageID, pTranArr[i].DateCreated, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice)) {
									info			= new sTransDispInfo();
									info.mTransacts	= new ArrayList();
									for (int x = i; x < pTranArr.Length; x++) {
										if (pTranArr[x].isPackage(pTranArr[x].PackageID) && BrameviaInvoiceLayout.SummarisePackages) continue;
										if (pTranArr[x].PaymentTypeID == pTranArr[i].PaymentTypeID && pTranArr[x].DateCreated.Date == pTranArr[i].DateCreated.Date && pTranArr[x].ReservationID == pTranArr[i].ReservationID && pTranArr[x].AccountID == pTranArr[i].AccountID && pTranArr[x].ContactID == pTranArr[i].ContactID && pTranArr[x].UnitPrice == pTranArr[i].UnitPrice) {
											info.mTransacts.Add(pTranArr[x]);
										}
									}
									packDispInfo(out info, pTranArr[i], info.mTransacts, false);
									mTransactions.Add(info);
								}
							}
							// Expenses are grouped the same way as payments, by capture day.
							if (pTranArr[i].ExpenseTypeID > 0) {
								if (!expenseExist(pTranArr[i].ExpenseTypeID, pTranArr[i].PackageID, pTranArr[i].DateCreated, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice)) {
									info			= new sTransDispInfo();
									info.mTransacts	= new ArrayList();
									for (int x = i; x < pTranArr.Length; x++) {
										if (pTranArr[x].isPackage(pTranArr[x].PackageID) && BrameviaInvoiceLayout.SummarisePackages) continue;
										if (pTranArr[x].ExpenseTypeID == pTranArr[i].ExpenseTypeID && pTranArr[x].DateCreated.Date == pTranArr[i].DateCreated.Date && pTranArr[x].ReservationID == pTranArr[i].ReservationID && pTranArr[x].AccountID == pTranArr[i].AccountID && pTranArr[x].ContactID == pTranArr[i].ContactID && pTranArr[x].UnitPrice == pTranArr[i].UnitPrice) {
											info.mTransacts.Add(pTranArr[x]);
										}
									}
									packDispInfo(out info, pTranArr[i], info.mTransacts, false);
									mTransactions.Add(info);
								}
							}
						}
					} else if (BrameviaInvoiceLayout.SummariseByCat) {
						// Category summary: the same four groupings as the day summary, with no
						// date in the key, so one row per product, levy, payment or expense type
						// and price across the whole stay.
						for (int i = 0; i < pTranArr.Length; i++) {
							if (pTranArr[i].isPackage(pTranArr[i].PackageID) && BrameviaInvoiceLayout.SummarisePackages) continue;
							if (pTranArr[i].ProductID > 0) {
								if (mayBeSummarised(pTranArr[i].ProductID)) {
									// The overload without a date passes DateTime.MinValue, which
									// makes productExist ignore dates.
									if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice)) {
										info			= new sTransDispInfo();
										info.mTransacts	= new ArrayList();
										for (int x = i; x < pTranArr.Length; x++) {
											if (pTranArr[x].isPackage(pTranArr[x].PackageID) && BrameviaInvoiceLayout.SummarisePackages) continue;
											if (pTranArr[x].ProductID == pTranArr[i].ProductID && pTranArr[x].ReservationID == pTranArr[i].ReservationID && pTranArr[x].AccountID == pTranArr[i].AccountID && pTranArr[x].ContactID == pTranArr[i].ContactID && pTranArr[x].UnitPrice == pTranArr[i].UnitPrice) {
												info.mTransacts.Add(pTranArr[x]);
											}
										}
										packDispInfo(out info, pTranArr[i], info.mTransacts, false);
										mTransactions.Add(info);
									}
								} else {
									info			= new sTransDispInfo();
									info.mTransacts	= new ArrayList(1);
									info.mTransacts.Add(pTranArr[i]);
									packDispInfo(out info, pTranArr[i], info.mTransacts, false);
									mTransactions.Add(info);
								}
							}
							if (pTranArr[i].LevyID > 0) {
								if (!levyExist(pTranArr[i].LevyID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice)) {
									info			= new sTransDispInfo();
									info.mTransacts	= new ArrayList();
									for (int x = i; x < pTranArr.Length; x++) {
										if (pTranArr[x].isPackage(pTranArr[x].PackageID) && BrameviaInvoiceLayout.SummarisePackages) continue;
										if (pTranArr[x].LevyID == pTranArr[i].LevyID && pTranArr[x].ReservationID == pTranArr[i].ReservationID && pTranArr[x].AccountID == pTranArr[i].AccountID && pTranArr[x].ContactID == pTranArr[i].ContactID && pTranArr[x].UnitPrice == pTranArr[i].UnitPrice) {
											info.mTransacts.Add(pTranArr[x]);
										}
									}
									packDispInfo(out info, pTranArr[i], info.mTransacts, false);
									mTransactions.Add(info);
								}
							}
							if (pTranArr[i].PaymentTypeID > 0) {
								if (!paymentExist(pTranArr[i].PaymentTypeID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice)) {
									info			= new sTransDispInfo();
									info.mTransacts	= new ArrayList();
									for (int x = i; x < pTranArr.Length; x++) {
										if (pTranArr[x].isPackage(pTranArr[x].PackageID) && BrameviaInvoiceLayout.SummarisePackages) continue;
										if (pTranArr[x].PaymentTypeID == pTranArr[i].PaymentTypeID && pTranArr[x].ReservationID == pTranArr[i].ReservationID && pTranArr[x].AccountID == pTranArr[i].AccountID && pTranArr[x].ContactID == pTranArr[i].ContactID && pTranArr[x].UnitPrice == pTranArr[i].UnitPrice) {
											info.mTransacts.Add(pTranArr[x]);
										}
									}
									packDispInfo(out info, pTranArr[i], info.mTransacts, false);
									mTransactions.Add(info);
								}
							}
							if (pTranArr[i].ExpenseTypeID > 0) {
								if (!expenseExist(pTranArr[i].ExpenseTypeID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice)) {
									info			= new sTransDispInfo();
									info.mTransacts	= new ArrayList();
									for (int x = i; x < pTranArr.Length; x++) {
										if (pTranArr[x].isPackage(pTranArr[x].PackageID) && BrameviaInvoiceLayout.SummarisePackages) continue;
										if (pTranArr[x].ExpenseTypeID == pTranArr[i].ExpenseTypeID && pTranArr[x].ReservationID == pTranArr[i].ReservationID && pTranArr[x].AccountID == pTranArr[i].AccountID && pTranArr[x].ContactID == pTranArr[i].ContactID && pTranArr[x].UnitPrice == pTranArr[i].UnitPrice) {
											info.mTransacts.Add(pTranArr[x]);
										}
									}
									packDispInfo(out info, pTranArr[i], info.mTransacts, false);
									mTransactions.Add(info);
								}
							}
						}
					} else if (BrameviaInvoiceLayout.SummarisePOSTrans) {
						// Point-of-sale summary: only transactions for the point-of-sale product
						// are merged, per effective day. Every other transaction keeps its own
						// row.
						int POSProductID = BrameviaProduct.getPOSProductID();
						for (int i = 0; i < pTranArr.Length; i++) {
							if (pTranArr[i].isPackage(pTranArr[i].PackageID) && BrameviaInvoiceLayout.SummarisePackages) continue;
							if (pTranArr[i].ProductID > 0) {
								// Every other product falls through to the else branch below and
								// gets one row per transaction.
								if (pTranArr[i].ProductID == POSProductID) {
									if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID, pTranArr[i].DateEffective, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice)) {
										info			= new sTransDispInfo();
										info.mTransacts	= new ArrayList();
										for (int x = i; x < pTranArr.Length; x++) {
											if (pTranArr[x].isPackage(pTranArr[x].PackageID) && BrameviaInvoiceLayout.SummarisePackages) continue;
											if (pTranArr[x].ProductID == pTranArr[i].ProductID && pTranArr[x].ReservationID == pTranArr[i].ReservationID && pTranArr[x].AccountID == pTranArr[i].AccountID && pTranArr[x].ContactID == pTranArr[i].ContactID && pTranArr[x].UnitPrice == pTranArr[i].UnitPrice && pTranArr[x].DateEffective.Date == pTranArr[i].DateEffective.Date) {
												info.mTransacts.Add(pTranArr[x]);
											}
										}
										packDispInfo(out info, pTranArr[i], info.mTransacts, false);
										mTransactions.Add(info);
									}
								} else {
									info			= new sTransDispInfo();
									info.mTransacts	= new ArrayList(1);
									info.mTransacts.Add(pTranArr[i]);
									packDispInfo(out info, pTranArr[i], info.mTransacts, false);
									mTransactions.Add(info);
								}
							}
							// A transaction that has any of these IDs gets exactly one row here,
							// even when it has more than one of them.
							if (pTranArr[i].LevyID > 0 || pTranArr[i].PaymentTypeID > 0 || pTranArr[i].ExpenseTypeID > 0) {
								info			= new sTransDispInfo();
								info.mTransacts	= new ArrayList(1);
								info.mTransacts.Add(pTranArr[i]);
								packDispInfo(out info, pTranArr[i], info.mTransacts, false);
								mTransactions.Add(info);
							}
						}
					} else {
						// No summary switch is set: every transaction gets its own row, apart from
						// packages already shown by the package pass.
						for (int i = 0; i < pTranArr.Length; i++) {
							if (pTranArr[i].isPackage(pTranArr[i].PackageID) && BrameviaInvoiceLayout.SummarisePackages) continue;
							info			= new sTransDispInfo();
							info.mTransacts	= new ArrayList(1);
							info.mTransacts.Add(pTranArr[i]);
							packDispInfo(out info, pTranArr[i], info.mTransacts, false);
							mTransactions.Add(info);
						}
					}
					// Only the one-per-line view is re-sorted; the other two views keep the order
					// in which their rows were built.
					doSorting();
					break;
				case SdlDB.TransactionViewConsts.OnePerTransaction:
					// Package rows are always built in this view, whatever SummarisePackages says,
					// and levies are never split out of them.
					for (int i = 0; i < pTranArr.Length; i++) {
						if (pTranArr[i].isPackage(pTranArr[i].PackageID) && !transactionExist(pTranArr[i].TransactionID)) {
							info			= new sTransDispInfo();
							info.mTransacts	= new ArrayList();
							for (int x = i; x < pTranArr.Length; x++) {
								if (pTranArr[x].PackageID == pTranArr[i].PackageID && pTranArr[x].ReservationID == pTranArr[i].ReservationID && pTranArr[x].AccountID == pTranArr[i].AccountID && pTranArr[x].ContactID == pTranArr[i].ContactID) {
									if (BrameviaInvoiceLayout.SummariseByDay) {
										if (pTranArr[x].DateEffective == pTranArr[i].DateEffective)
											info.mTransacts.Add(pTranArr[x]);
									} else {
										info.mTransacts.Add(pTranArr[x]);
									}
								}
							}
							packDispInfo(out info, pTranArr[i], info.mTransacts, true);
							mTransactions.Add(info);
						}
					}
					// Non-package transactions are grouped without a date and without the
					// mayBeSummarised check. Package transactions are skipped outright because the
					// loop above has covered them.
					for (int i = 0; i < pTranArr.Length; i++) {
						if (pTranArr[i].isPackage(pTranArr[i].PackageID)) continue;
						if (pTranArr[i].ProductID > 0) {
							// The key is product, package, reservation, account, contact and unit
							// price, so the same product at two prices gives two rows.
							if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice)) {
								info = new sTransDispInfo();
								info.mTransacts = new ArrayList();
								for (int x = i; x < pTranArr.Length; x++) {
									if (pTranArr[x].isPackage(pTranArr[x].PackageID)) continue;
									if (pTranArr[x].ProductID == pTranArr[i].ProductID && pTranArr[x].ReservationID == pTranArr[i].ReservationID && pTranArr[x].AccountID == pTranArr[i].AccountID && pTranArr[x].ContactID == pTranArr[i].ContactID && pTranArr[x].UnitPrice == pTranArr[i].UnitPrice) {
										info.mTransacts.Add(pTranArr[x]);
									}
								}
								packDispInfo(out info, pTranArr[i], info.mTransacts, false);
								mTransactions.Add(info);
							}
						}
						if (pTranArr[i].LevyID > 0) {
							if (!levyExist(pTranArr[i].LevyID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice)) {
								info = new sTransDispInfo();
								info.mTransacts = new ArrayList();
								for (int x = i; x < pTranArr.Length; x++) {
									if (pTranArr[x].isPackage(pTranArr[x].PackageID)) continue;
									if (pTranArr[x].LevyID == pTranArr[i].LevyID && pTranArr[x].ReservationID == pTranArr[i].ReservationID && pTranArr[x].AccountID == pTranArr[i].AccountID && pTranArr[x].ContactID == pTranArr[i].ContactID && pTranArr[x].UnitPrice == pTranArr[i].UnitPrice) {
										info.mTransacts.Add(pTranArr[x]);
									}
								}
								packDispInfo(out info, pTranArr[i], info.mTransacts, false);
								mTransactions.Add(info);
							}
						}
						if (pTranArr[i].PaymentTypeID > 0) {
							if (!paymentExist(pTranArr[i].PaymentTypeID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice)) {
								info = new sTransDispInfo();
								info.mTransacts = new ArrayList();
								for (int x = i; x < pTranArr.Length; x++) {
									if (pTranArr[x].isPackage(pTranArr[x].PackageID)) continue;
									if (pTranArr[x].PaymentTypeID == pTranArr[i].PaymentTypeID && pTranArr[x].ReservationID == pTranArr[i].ReservationID && pTranArr[x].AccountID == pTranArr[i].AccountID && pTranArr[x].ContactID == pTranArr[i].ContactID && pTranArr[x].UnitPrice == pTranArr[i].UnitPrice) {
										info.mTransacts.Add(pTranArr[x]);
									}
								}
								packDispInfo(out info, pTranArr[i], info.mTransacts, false);
								mTransactions.Add(info);
							}
						}
						if (pTranArr[i].ExpenseTypeID > 0) {
							if (!expenseExist(pTranArr[i].ExpenseTypeID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice)) {
								info = new sTransDispInfo();
								info.mTransacts = new ArrayList();
								for (int x = i; x < pTranArr.Length; x++) {
									if (pTranArr[x].isPackage(pTranArr[x].PackageID)) continue;
									if (pTranArr[x].ExpenseTypeID == pTranArr[i].ExpenseTypeID && pTranArr[x].ReservationID == pTranArr[i].ReservationID && pTranArr[x].AccountID == pTranArr[i].AccountID && pTranArr[x].ContactID == pTranArr[i].ContactID && pTranArr[x].UnitPrice == pTranArr[i].UnitPrice) {
										info.mTransacts.Add(pTranArr[x]);
									}
								}
								packDispInfo(out info, pTranArr[i], info.mTransacts, false);
								mTransactions.Add(info);
							}
						}
					}
					break;
			} //switch
		}
		#endregion

		#region methods
		/// <summary>
		/// Maps the guest flag to InvoiceType.Guest or InvoiceType.Account and forwards to the
		/// typed overload.
		/// </summary>
		public static void filterTransArray(BrameviaTransaction[] oldArray, ref BrameviaTransaction[] newArray, BrameviaReservation pRes, bool pIsGuest, int pContactID, int pAccountID) {
			if (pIsGuest)
				filterTransArray(oldArray, ref newArray, pRes, BrameviaTransactionLayout.InvoiceType.Guest, pContactID, pAccountID);
			else
				filterTransArray(oldArray, ref newArray, pRes, BrameviaTransactionLayout.InvoiceType.Account, pContactID, pAccountID);
		}
		/// <summary>
		/// Passes to addTranToTranArray, with newArray by reference, each transaction in oldArray
		/// that belongs on the requested invoice type for pRes. A null oldArray leaves newArray
		/// untouched.
		/// </summary>
		public static void filterTransArray(BrameviaTransaction[] oldArray, ref BrameviaTransaction[] newArray, BrameviaReservation pRes, BrameviaTransactionLayout.InvoiceType type, int pContactID, int pAccountID) {
			if (oldArray != null) {
				bool			commDeducted	= false;
				// This instance is used only to call isInvoiced.
				BrameviaTransaction	newTrans		= new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
				for (int i = 0; i < oldArray.Length; i++) {
					// Transactions of other reservations are dropped first, and then those that
					// isInvoiced reports as already invoiced.
					if (oldArray[i].ReservationID != pRes.ReservationID) continue;
					//Do not include already invoiced items.
					if (newTrans.isInvoiced(oldArray[i].TransactionID)) continue;
					// Worked out again for each transaction; it can be true only for expense type
					// 2, as showCommsOnGuest shows.
					commDeducted = showCommsOnGuest(oldArray[i].ExpenseTypeID, pRes, pContactID);
					switch (type) {
						case InvoiceType.Guest:
						case InvoiceType.PFGuest:
							// A guest invoice takes unallocated transactions for pContactID, plus
							// commission shown on the guest whatever its account or contact.
							// Example: an account-allocated expense 2 with commDeducted true is
							// included here and left out of the account branch.
							if (oldArray[i].AccountID <= 0 || commDeducted) {
								if (!commDeducted && oldArray[i].ContactID != pContactID) continue;
								BrameviaTransaction.addTranToTranArray(oldArray[i], ref newArray);
							}
							break;
						case InvoiceType.Account:
						case InvoiceType.PFAccount:
							// An account invoice takes only account-allocated transactions for
							// pAccountID that are not commission shown on the guest, so such a
							// commission never appears on both invoices.
							if (oldArray[i].AccountID > 0 && !commDeducted) {
								if (oldArray[i].AccountID == pAccountID)
									BrameviaTransaction.addTranToTranArray(oldArray[i], ref newArray);
							}
							break;
					}
				}
			}
		}
		/// <summary>
		/// Only expense type 2 is looked up. Its deducted flag comes from the rate for the
		/// reservation's other account and rate name, and the decision is then made by the overload
		/// below.
		/// </summary>
		public static bool showCommsOnGuest(int pExpID, BrameviaReservation pRes, int pContactID) {
			if (pExpID == 2) {
				bool commDeducted = BrameviaAccountRates.getCommDeducted(pRes.OtherAccID, pRes.RateNameID);
				return showCommsOnGuest(pExpID, commDeducted, pRes.ContactID, pContactID);
			}
			return false;
		}
		/// <summary>
		/// Returns true only for expense type 2 when the commission is deducted, and then also
		/// requires pContactID to equal the reservation contact. Example: reservation contact 10
		/// with pContactID 10 gives true, 11 gives false, and 0 gives true.
		/// </summary>
		public static bool showCommsOnGuest(int pExpID, bool pCommDeducted, int pResContactID, int pContactID)	{
			if (pExpID == 2)	{
				if (pCommDeducted) {
					if (pContactID > 0)	{
						return (pResContactID == pContactID);
					}
					// A pContactID of zero or less means no contact filter, so any deducted
					// commission counts.
					return pCommDeducted;
				}
			}
			return false;
		}
		/// <summary>
		/// Searches every row's mTransacts, so its cost grows with the number of transactions
		/// already placed.
		/// </summary>
		private bool transactionExist(int tranID) {
			foreach (sTransDispInfo tran in mTransactions) {
				foreach (BrameviaTransaction t in tran.mTransacts)
					if (t.TransactionID == tranID) return true;
			}
			return false;
		}
		/// <summary>
		/// Passing DateTime.MinValue as the date tells the full overload to match without a date.
		/// </summary>
		private bool productExist(int productID, int packageID, int reservationID, int accountID, int contactID, decimal amount) {
			return productExist(productID, packageID, DateTime.MinValue, reservationID, accountID, contactID, amount);
		}
		/// <summary>
		/// Reports whether a row already holds this product key. With pDate set, the row's
		/// effective day must match as well.
		/// </summary>
		private bool productExist(int productID, int packageID, DateTime pDate, int reservationID, int accountID, int contactID, decimal amount) {
			foreach (sTransDispInfo tran in mTransactions) {
				if (pDate == DateTime.MinValue) {
					// On a conference reservation the row's reservation ID is compared with
					// mRes.ConfResID, not with the reservationID argument.
					if (mRes.IsConference) {
						if (tran.mProductID == productID && tran.mPackageID == packageID && tran.mReservationID == mRes.ConfResID && tran.mAccountID == accountID && tran.mContactID == contactID && tran.mUnitPrice == amount)
							return true;
					} else {
						if (tran.mProductID == productID && tran.mPackageID == packageID && tran.mReservationID == reservationID && tran.mAccountID == accountID && tran.mContactID == contactID && tran.mUnitPrice == amount)
							return true;
					}
				} else {
					// Only the day counts: packDispInfo stores mDateEffective as .Date, and pDate
					// is cut to .Date here.
					if (mRes.IsConference) {
						if ((tran.mProductID == productID && tran.mPackageID == packageID && tran.mReservationID == mRes.ConfResID && tran.mAccountID == accountID && tran.mContactID == contactID && tran.mUnitPrice == amount && tran.mDateEffective.Date == pDate.Date))
							return true;
					} else {
						if ((tran.mProductID == productID && tran.mPackageID == packageID && tran.mReservationID == reservationID && tran.mAccountID == accountID && tran.mContactID == contactID && tran.mUnitPrice == amount && tran.mDateEffective.Date == pDate.Date))
							return true;
					}
				}
			}
			return false;
		}
		private bool levyExist(int levyID, int packageID, int reservationID, int accountID, int contactID, decimal amount) {
			return levyExist(levyID, packageID, DateTime.MinValue, reservationID, accountID, contactID, amount);
		}
		/// <summary>
		/// Works the same way as productExist, but keyed on mLevyID and comparing the effective
		/// day.
		/// </summary>
		private bool levyExist(int levyID, int packageID, DateTime pDate, int reservationID, int accountID, int contactID, decimal amount) {
			foreach (sTransDispInfo tran in mTransactions) {
				if (pDate == DateTime.MinValue) {
					if (mRes.IsConference) {
						if (tran.mLevyID == levyID && tran.mPackageID == packageID && tran.mReservationID == mRes.ConfResID && tran.mAccountID == accountID && tran.mContactID == contactID && tran.mUnitPrice == amount)
							return true;
					} else {
						if (tran.mLevyID == levyID && tran.mPackageID == packageID && tran.mReservationID == reservationID && tran.mAccountID == accountID && tran.mContactID == contactID && tran.mUnitPrice == amount)
							return true;
					}
				} else {
					if (mRes.IsConference) {
						if ((tran.mLevyID == levyID && tran.mPackageID == packageID && tran.mReservationID == mRes.ConfResID && tran.mAccountID == accountID && tran.mContactID == contactID && tran.mUnitPrice == amount && tran.mDateEffective.Date == pDate.Date))
							return true;
					} else {
						if ((tran.mLevyID == levyID && tran.mPackageID == packageID && tran.mReservationID == reservationID && tran.mAccountID == accountID && tran.mContactID == contactID && tran.mUnitPrice == amount && tran.mDateEffective.Date == pDate.Date))
							return true;
					}
				}
			}
			return false;
		}
		private bool paymentExist(int paymentID, int packageID, int reservationID, int accountID, int contactID, decimal amount) {
			return paymentExist(paymentID, packageID, DateTime.MinValue, reservationID, accountID, contactID, amount);
		}
		/// <summary>
		/// Works the same way as productExist, but keyed on mPaymentTypeID. The date test uses
		/// mDateCapture because payments are grouped by DateCreated.
		/// </summary>
		private bool paymentExist(int paymentID, int packageID, DateTime pDate, int reservationID, int accountID, int contactID, decimal amount) {
			foreach (sTransDispInfo tran in mTransactions) {
				if (pDate == DateTime.MinValue) {
					if (mRes.IsConference) {
						if (tran.mPaymentTypeID == paymentID && tran.mPackageID == packageID && tran.mReservationID == mRes.ConfResID && tran.mAccountID == accountID && tran.mContactID == contactID && tran.mUnitPrice == amount)
							return true;
					} else {
						if (tran.mPaymentTypeID == paymentID && tran.mPackageID == packageID && tran.mReservationID == reservationID && tran.mAccountID == accountID && tran.mContactID == contactID && tran.mUnitPrice == amount)
							return true;
					}
				} else {
					if (mRes.IsConference) {
						if ((tran.mPaymentTypeID == paymentID && tran.mPackageID == packageID && tran.mReservationID == mRes.ConfResID && tran.mAccountID == accountID && tran.mContactID == contactID && tran.mUnitPrice == amount && tran.mDateCapture.Date == pDate.Date))
							return true;
					} else {
						if ((tran.mPaymentTypeID == paymentID && tran.mPackageID == packageID && tran.mReservationID == reservationID && tran.mAccountID == accountID && tran.mContactID == contactID && tran.mUnitPrice == amount && tran.mDateCapture.Date == pDate.Date))
							return true;
					}
				}
			}
			return false;
		}
		private bool expenseExist(int expenseID, int packageID, int reservationID, int accountID, int contactID, decimal amount) {
			return expenseExist(expenseID, packageID, DateTime.MinValue, reservationID, accountID, contactID, amount);
		}
		/// <summary>
		/// Works the same way as paymentExist, but keyed on mExpenseTypeID, and it also compares
		/// the capture day.
		/// </summary>
		private bool expenseExist(int expenseID, int packageID, DateTime pDate, int reservationID, int accountID, int contactID, decimal amount) {
			foreach (sTransDispInfo tran in mTransactions) {
				if (pDate == DateTime.MinValue) {
					if (mRes.IsConference) {
						if (tran.mExpenseTypeID == expenseID && tran.mPackageID == packageID && tran.mReservationID == mRes.ConfResID && tran.mAccountID == accountID && tran.mContactID == contactID && tran.mUnitPrice == amount)
							return true;
					} else {
						if (tran.mExpenseTypeID == expenseID && tran.mPackageID == packageID && tran.mReservationID == reservationID && tran.mAccountID == accountID && tran.mContactID == contactID && tran.mUnitPrice == amount)
							return true;
					}
				} else {
					if (mRes.IsConference) {
						if ((tran.mExpenseTypeID == expenseID && tran.mPackageID == packageID && tran.mReservationID == mRes.ConfResID && tran.mAccountID == accountID && tran.mContactID == contactID && tran.mUnitPrice == amount && tran.mDateCapture.Date == pDate.Date))
							return true;
					} else {
						if ((tran.mExpenseTypeID == expenseID && tran.mPackageID == packageID && tran.mReservationID == reservationID && tran.mAccountID == accountID && tran.mContactID == contactID && tran.mUnitPrice == amount && tran.mDateCapture.Date == pDate.Date))
							return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Copies the rows into a DataTable so that DataView can filter and sort them.
		/// mTransactions is then rebuilt in four blocks: products, levies, expenses, payments. Each
		/// block is sorted by effective date and then by name.
		/// </summary>
		private void doSorting() {
			if (mTransactions == null) return;
			if (mTransactions.Count == 0) return;

			DataRow newRow;
			DataTable myTable = new DataTable();
			myTable.TableName = "SortTable";

			// The columns come from the row struct's public fields, so the column names are the
			// field names used in the filter and sort strings below.
			FieldInfo[] transInfo = ((sTransDispInfo)mTransactions[0]).GetType().GetFields();
			//create the columns
			for (int i = 0; i < transInfo.Length; i++) {
				// Each column takes the field's own type, so the values read back in addRow can be
				// cast straight to int, DateTime, short or decimal.
				myTable.Columns.Add(transInfo[i].Name, transInfo[i].FieldType);
			}
			//add the rows
			for (int i = 0; i < mTransactions.Count; i++) {
				newRow			= myTable.NewRow();
				sTransDispInfo info = (sTransDispInfo)mTransactions[i];
				for (int n = 0; n < transInfo.Length; n++) {
					// Field n fills column n because the columns were added in this same FieldInfo
					// order.
					newRow[n]	= transInfo[n].GetValue(info);
				}
				myTable.Rows.Add(newRow);
			}

			// The rows now exist only in myTable, so only rows that pass one of the four filters
			// come back.
			mTransactions.Clear();
			DataView transView		= new DataView(myTable);
			// A row with more than one of these IDs positive passes more than one filter and is
			// added once for each.
			transView.RowFilter	= "mProductID > 0";
			transView.Sort		= "mDateEffective,mName";
			// addRow appends to mTransactions, so the order of these four calls is the order of
			// the blocks on the folio.
			addRow(transInfo, transView);

			transView.RowFilter	= "mLevyID > 0";
			transView.Sort		= "mDateEffective,mName";
			addRow(transInfo, transView);

			transView.RowFilter	= "mExpenseTypeID > 0";
			transView.Sort		= "mDateEffective,mName";
			addRow(transInfo, transView);

			transView.RowFilter	= "mPaymentTypeID > 0";
			transView.Sort		= "mDateEffective,mName";
			addRow(transInfo, transView);
		}
		/// <summary>
		/// Turns each row of the filtered, sorted view back into an sTransDispInfo, matching
		/// columns to fields by name, and appends it to mTransactions.
		/// </summary>
		private void addRow(FieldInfo[] fieldInfo, DataView dataView) {
			// A single struct is reused for every row. Adding it to the ArrayList boxes a copy,
			// and every field is overwritten for the next row.
			sTransDispInfo newRow = new sTransDispInfo();
			for (int i = 0; i < dataView.Count; i++) {
				for (int n = 0; n < fieldInfo.Length; n++) {
					// These casts unbox values whose types match the columns, because doSorting
					// created each column with the field's type.
					if (fieldInfo[n].Name == "mReservationID")			newRow.mReservationID		= (int)dataView[i][n];
					else if (fieldInfo[n].Name == "mOriginalReservationID")	newRow.mOriginalReservationID	= (int)dataView[i][n];
					else if (fieldInfo[n].Name == "mTransactionID")		newRow.mTransactionID		= (int)dataView[i][n];
					else if (fieldInfo[n].Name == "mAccountID")			newRow.mAccountID			= (int)dataView[i][n];
					else if (fieldInfo[n].Name == "mContactID")			newRow.mContactID			= (int)dataView[i][n];
					else if (fieldInfo[n].Name == "mProductID")			newRow.mProductID			= (int)dataView[i][n];
					else if (fieldInfo[n].Name == "mLevyID")			newRow.mLevyID				= (int)dataView[i][n];
					else if (fieldInfo[n].Name == "mPaymentTypeID")		newRow.mPaymentTypeID		= (int)dataView[i][n];
					else if (fieldInfo[n].Name == "mExpenseTypeID")		newRow.mExpenseTypeID		= (int)dataView[i][n];
					else if (fieldInfo[n].Name == "mPackageID")			newRow.mPackageID			= (int)dataView[i][n];
					else if (fieldInfo[n].Name == "mDateEffective")		newRow.mDateEffective		= (DateTime)dataView[i][n];
					else if (fieldInfo[n].Name == "mDateCapture")		newRow.mDateCapture			= (DateTime)dataView[i][n];
					else if (fieldInfo[n].Name == "mBankDateShort")		newRow.mBankDateShort		= dataView[i][n].ToString();
					else if (fieldInfo[n].Name == "mDateEffectiveShort") newRow.mDateEffectiveShort = dataView[i][n].ToString();
					else if (fieldInfo[n].Name == "mDateCaptureShort") newRow.mDateCaptureShort = dataView[i][n].ToString();
					else if (fieldInfo[n].Name == "mDateEffectiveLong") newRow.mDateEffectiveLong = dataView[i][n].ToString();
					else if (fieldInfo[n].Name == "mDateCaptureLong")	newRow.mDateCaptureLong		= dataView[i][n].ToString();
					else if (fieldInfo[n].Name == "mRoom")				newRow.mRoom				= dataView[i][n].ToString();
					else if (fieldInfo[n].Name == "mName")				newRow.mName				= dataView[i][n].ToString();
					else if (fieldInfo[n].Name == "mDescription")		newRow.mDescription			= dataView[i][n].ToString();
					else if (fieldInfo[n].Name == "mAllocated")			newRow.mAllocated			= dataView[i][n].ToString();
					else if (fieldInfo[n].Name == "mQuantity")			newRow.mQuantity			= (short)dataView[i][n];
					else if (fieldInfo[n].Name == "mTax")				newRow.mTax					= (decimal)dataView[i][n];
					else if (fieldInfo[n].Name == "mAmount")			newRow.mAmount				= (decimal)dataView[i][n];
					else if (fieldInfo[n].Name == "mUnitPrice")			newRow.mUnitPrice			= (decimal)dataView[i][n];
					else if (fieldInfo[n].Name == "mUser")				newRow.mUser				= dataView[i][n].ToString();
					else if (fieldInfo[n].Name == "mReceipt")			newRow.mReceipt				= dataView[i][n].ToString();
					else if (fieldInfo[n].Name == "mInvoice")			newRow.mInvoice				= dataView[i][n].ToString();
					else if (fieldInfo[n].Name == "mTransacts")			newRow.mTransacts			= (ArrayList)dataView[i][n];
				}
				// Rows are appended in the view's sort order.
				mTransactions.Add(newRow);
			}
		}
		/// <summary>
		/// Decides whether rows for a product may be merged. The answer is false when any entry in
		/// BrameviaInvoiceLayout.mInvoiceLayouts names the product or its product type, and true
		/// otherwise, including when there is no layout list.
		/// </summary>
		private bool mayBeSummarised(int productID) {
			int productTypeID = BrameviaProducts.getProductTypeID(productID);
			// The product type is looked up before this check, so the lookup also runs for a
			// product ID of zero or less.
			if (productID <= 0 || productTypeID <= 0) return true; //this shouldn't ever happen, but just in case.
			if (BrameviaInvoiceLayout.mInvoiceLayouts == null)  return true;
			// The first entry that matches ends the search.
			foreach (BrameviaInvoiceLayout.InvoiceLayoutInfo layout in BrameviaInvoiceLayout.mInvoiceLayouts) {
				if (productID == layout.mProductID)												return false;
				if (productTypeID == layout.mProductTypeID)										return false;
			}
			return true;
		}
		/// <summary>
		/// Fills one display row. Dates come from the first transaction in translist. Names,
		/// descriptions, reservation and allocation come from trans. Quantity, amount and tax are
		/// summed over translist.
		/// </summary>
		private void packDispInfo(out sTransDispInfo info, BrameviaTransaction trans, ArrayList translist, bool isPackage) {
			// Assigned first because info is an out parameter.
			info.mTransacts = translist;
			// An empty or null list falls back to trans for the dates, and the row then keeps zero
			// totals.
			if (translist != null && translist.Count > 0) {
				BrameviaTransaction firstTran	= (BrameviaTransaction)translist[0];
				info.mDateEffective			= firstTran.DateEffective.Date;
				info.mDateCapture			= firstTran.DateCreated.Date;
				info.mBankDateShort			= firstTran.BankDate.ToShortDateString();
			}
			else {
				info.mDateEffective		= trans.DateEffective.Date;
				info.mDateCapture		= trans.DateCreated.Date;
				info.mBankDateShort		= trans.BankDate.ToShortDateString();
			}
			// The short forms follow the current culture's short date pattern. The long form
			// spells out the month, as in 05 March 2024.
			info.mDateEffectiveShort = info.mDateEffective.ToShortDateString();
			info.mDateEffectiveLong = info.mDateEffective.ToString("dd MMMM yyyy");
			info.mDateCaptureShort	= info.mDateCapture.ToShortDateString();
			info.mDateCaptureLong	= info.mDateCapture.ToString("dd MMMM yyyy");
			// For a conference product the room is "n/a"; a cash sale shows no room; a group
			// member shows its own reservation's product; any other reservation shows its product
			// name.
			if (BrameviaProducts.isConference(mRes.ProductID)) {
				info.mRoom = "n/a";
			} else {
				if (trans.IsCashSale) {
					info.mRoom = "";
				} else {
                    // getRoomName returns an empty string when the transaction's reservation is
                    // not among the loaded group members.
                    if (mRes.GroupReservationFolio > 0)
                        info.mRoom = getRoomName(mGroupDetails, trans);
                    else
                        info.mRoom = BrameviaProducts.getProductName(mRes.ProductID);
				}
			}
			// The invoice text is later changed to "n/a" if the grouped transactions carry
			// different invoice IDs.
			if (trans.InvoiceID > 0) info.mInvoice = trans.InvoiceID.ToString();
			else					 info.mInvoice = "Not Invoiced";
			// The name comes from the first positive ID in the order product, levy, payment type,
			// expense type.
			if (trans.ProductID > 0)			info.mName = BrameviaProducts.getProductName(trans.ProductID);
			else if (trans.LevyID > 0)			info.mName = BrameviaLevies.getLevyName(trans.LevyID);
			else if (trans.PaymentTypeID > 0)	info.mName = SdlPaymentTypes.getName(trans.PaymentTypeID);
			else if (trans.ExpenseTypeID > 0)	info.mName = SdlExpenseTypes.getName(trans.ExpenseTypeID);
			else								info.mName = "";

			// Package rows show the package name as both name and description.
			if (isPackage) {
				info.mName			= trans.packageName(trans.PackageID);
				info.mDescription	= info.mName;
			} else {
				// Only the one-per-line view uses the layout's description settings; the other
				// views always show the transaction comments.
				if (mTransView == SdlDB.TransactionViewConsts.OnePerline) {
					info.mDescription = trans.Comments;
					// Accommodation products follow ShowRateName and InvoiceDisplay, and other
					// transactions follow the NonAcc settings. If neither setting applies, the
					// comments set just above remain.
					if (trans.ProductID > 0 && BrameviaProducts.isAccommodation(trans.ProductID)) {
						if (BrameviaInvoiceLayout.ShowRateName && trans.PackageID > 0) {
							string rateName = "";
							if (trans.PackageID > 0) {
								if (BrameviaRateNames.mRateNames != null) {
									// The rate name is the one whose RateNameID equals the
									// transaction's PackageID. If none matches, the description is
									// empty.
									for (int x = 0; x < BrameviaRateNames.mRateNames.Length; x++) {
										if (BrameviaRateNames.mRateNames[x].RateNameID == trans.PackageID) {
											rateName = BrameviaRateNames.mRateNames[x].Name;
											break;
										}
									}
								}
							}
							info.mDescription = rateName;
						} else {
							// A value other than 1 or 2 leaves the comments in place. Value 2 sets
							// a description only for products.
							switch (BrameviaInvoiceLayout.InvoiceDisplay) { //0=Comments/Notes, 1=Product Desc, 2=Product Category
								case 1:
									if (trans.ProductID > 0)			info.mDescription = BrameviaProducts.getProductDescription(trans.ProductID);
									else if (trans.LevyID > 0)			info.mDescription = BrameviaLevies.getLevyDescription(trans.LevyID);
									else if (trans.PaymentTypeID > 0)	info.mDescription = SdlPaymentTypes.getDescription(trans.PaymentTypeID);
									else if (trans.ExpenseTypeID > 0)	info.mDescription = SdlExpenseTypes.getDescription(trans.ExpenseTypeID);
									break;
								case 2:
									if (trans.ProductID > 0)			info.mDescription = BrameviaProductTypes.getDescription(BrameviaProducts.getProductTypeID(trans.ProductID));
									break;
							}
						}
					} else {
						// This works the same way as the accommodation branch, but uses
						// ShowRateNameNonAcc and InvoiceDisplayNonAcc.
						if (BrameviaInvoiceLayout.ShowRateNameNonAcc && trans.PackageID > 0) {
							string rateName = "";
							if (trans.PackageID > 0) {
								if (BrameviaRateNames.mRateNames != null) {
									for (int x = 0; x < BrameviaRateNames.mRateNames.Length; x++) {
										if (BrameviaRateNames.mRateNames[x].RateNameID == trans.PackageID) {
											rateName = BrameviaRateNames.mRateNames[x].Name;
											break;
										}
									}
								}
							}
							info.mDescription = rateName;
						} else {
							switch (BrameviaInvoiceLayout.InvoiceDisplayNonAcc) { //0=Comments/Notes, 1=Product Desc, 2=Product Category
								case 1:
									if (trans.ProductID > 0)			info.mDescription = BrameviaProducts.getProductDescription(trans.ProductID);
									else if (trans.LevyID > 0)			info.mDescription = BrameviaLevies.getLevyDescription(trans.LevyID);
									else if (trans.PaymentTypeID > 0)	info.mDescription = SdlPaymentTypes.getDescription(trans.PaymentTypeID);
									else if (trans.ExpenseTypeID > 0)	info.mDescription = SdlExpenseTypes.getDescription(trans.ExpenseTypeID);
									break;
								case 2:
									if (trans.ProductID > 0)			info.mDescription = BrameviaProductTypes.getDescription(BrameviaProducts.getProductTypeID(trans.ProductID));
									break;
							}
						}
					}
				} else
					info.mDescription	= trans.Comments;
			}
			info.mOriginalReservationID = trans.OriginalReservationID;
			// A conference transaction shown on this reservation carries the conference
			// reservation ID; every other transaction keeps its own.
			if (trans.ConfResID > 0 && mRes.ReservationID == trans.ConfResID) //if a conf tran, but shows on a guest invoice
				info.mReservationID	= trans.ConfResID;
			else
				info.mReservationID	= trans.ReservationID;
			info.mAccountID		= trans.AccountID;
			info.mContactID		= trans.ContactID;
			info.mTransactionID	= trans.TransactionID;
			// An account-allocated transaction shows the account name; otherwise it shows the
			// contact's display name from the reservation.
			if (trans.AccountID > 0)
				info.mAllocated = SdlAccount.getName(trans.AccountID);
			else
				info.mAllocated	= mRes.getContactDisplayName(trans.ContactID);
			info.mQuantity		= 0;
			info.mTax			= 0;
			info.mAmount		= 0;
			info.mUnitPrice = 0;
			info.mUser = SdlUsers.getUserFirstLastName(trans.UserID);
			// Only a payment with a positive ReceiptID shows its receipt number. The loop below
			// can still change the text to "n/a" when receipts differ within the group.
			info.mReceipt = "No Receipt";
			if (trans.PaymentTypeID > 0) {
				if (trans.ReceiptID > 0)
					info.mReceipt = trans.ReceiptID.ToString();
			}
			info.mProductID		= trans.ProductID;
			info.mLevyID		= trans.LevyID;
			info.mPaymentTypeID	= trans.PaymentTypeID;
			info.mExpenseTypeID	= trans.ExpenseTypeID;
			info.mPackageID		= trans.PackageID;
			// Example: two transactions of quantity 1, amount 100, tax 14 each give quantity 2,
			// amount 200 and tax 28, and the unit price is taken from trans.
			if (translist != null && translist.Count > 0) {
				short count			= 0;
				decimal total		= 0;
				decimal tax			= 0;
				foreach (object transaction in translist) {
					BrameviaTransaction t = ((BrameviaTransaction)transaction);
					count += t.Quantity;
					total += t.Amount;
					tax += t.Tax1 + t.Tax2 + t.Tax3 + t.Tax4 + t.Tax5;
					// The user, invoice or receipt text becomes "n/a" as soon as one grouped
					// transaction differs from trans.
					if (t.UserID != trans.UserID)		info.mUser = "n/a";
					if (trans.InvoiceID != t.InvoiceID) info.mInvoice = "n/a";
					if (trans.ReceiptID != t.ReceiptID)	info.mReceipt = "n/a";
				}
				info.mTax = tax;
				info.mAmount = total;
				// Package quantity is the largest number of transactions sharing one product, not
				// the summed quantity. It is at least 1 here because the list is not empty, so the
				// division cannot be by zero.
				if (isPackage) {
					info.mQuantity	= getPackageCount(translist);
					// Example: a package row with 3 nights, 3 breakfasts and 1 levy totalling 900
					// gets quantity 3 and unit price 300.
					info.mUnitPrice = info.mAmount / info.mQuantity;
				} else {
					info.mQuantity	= count;
					info.mUnitPrice = trans.UnitPrice;
				}
				// A grouped row does not stand for one transaction, so every view except
				// one-line-per-item marks it with -1.
				if (mTransView != SdlDB.TransactionViewConsts.OnePerlinePerItem)
					info.mTransactionID = -1;
			}
		}
		/// <summary>
		/// Counts the transactions for each product ID and returns the largest count. This is an
		/// O(n²) double loop, and it returns 0 for a null or empty list.
		/// </summary>
		private short getPackageCount(ArrayList translist)
		{
			short count = 0;
			short highestCount = 0;

			if (translist != null && translist.Count > 0)
			{
				foreach (object transaction in translist)
				{
					BrameviaTransaction tran = ((BrameviaTransaction)transaction);
					// The inner loop also counts the transaction itself, so each count is at least
					// 1.
					count = 0;
					foreach(object other in translist)
					{
						BrameviaTransaction otherTran = ((BrameviaTransaction)other);
						if (tran.ProductID == otherTran.ProductID)
						{
							count++;
						}
					}
					if (count > highestCount)
					{
						highestCount = count;
					}
				}
			}
			return highestCount;
		}
		/// <summary>
		/// Finds the group member whose reservation ID matches the transaction and returns that
		/// reservation's product name. It returns an empty string when the list is null or has no
		/// match.
		/// </summary>
		private string getRoomName(groupDetails[] groupList, BrameviaTransaction tran) {
			if (groupList != null) {
				for (int x = 0; x < groupList.Length; x++) {
					if (tran.ReservationID == groupList[x].mResID)
						return BrameviaProducts.getProductName(groupList[x].mProductID);
				}
			}
			return String.Empty;
		}
		/// <summary>
		/// Replaces mGroupDetails with the active reservations of group pGroupResID. A pGroupResID
		/// of zero or less leaves the field as it is.
		/// </summary>
		private void loadGroup(int pGroupResID) {
			if (pGroupResID > 0) {
				groupDetails	returnStruct;
				string			sqlCmd;
				OleDbConnection oleDbCon = SdlDB.newConnection();
				OleDbCommand oleDbCmd;
				OleDbDataReader oleDbTrans;
				int count = 0;

				mGroupDetails = null;

				// OLE DB parameters are positional, so the single ? is filled by the one parameter
				// added below, whatever its name.
				sqlCmd  = "SELECT ReservationID, ProductID FROM SdReservations WHERE Group_ReservationID=? AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true);
				oleDbCmd = new OleDbCommand(sqlCmd, oleDbCon);
				oleDbCmd.Parameters.AddWithValue("@GroupReservationID", pGroupResID);
				
				try {
					oleDbCon.Open();
					oleDbTrans = oleDbCmd.ExecuteReader();
					while (oleDbTrans.Read()) {
						// initGroupDetails starts each record at -1 before the two columns are
						// read into it.
						returnStruct = initGroupDetails();
						returnStruct.mResID			= SdlDB.SQLGetId(oleDbTrans, 0);
						returnStruct.mProductID		= SdlDB.SQLGetId(oleDbTrans, 1);
						addGroupDetailsToStruct(returnStruct);
						count++;
					}
					oleDbTrans.Close();
					oleDbCon.Close();
				} catch(Exception e) {
					// The connection is closed on failure too, and the error is rethrown with its
					// original message and the caught exception as its inner exception.
					oleDbCon.Close();
					throw new Exception(e.Message, e);
				}
			}
		}
		/// <summary>
		/// Both fields start at -1, so a record that is never filled does not match a real
		/// reservation or product ID.
		/// </summary>
		private groupDetails initGroupDetails() {
			groupDetails	returnDetails;

			returnDetails.mResID = -1;
			returnDetails.mProductID = -1;
			return returnDetails;
		}
		/// <summary>
		/// Appends by copying into a new array one element longer. The first record creates a
		/// one-element array.
		/// </summary>
		private void addGroupDetailsToStruct(groupDetails record) {
			if (mGroupDetails == null) {
				mGroupDetails	= new groupDetails[1];
				mGroupDetails[0]= record;
			} else {
				groupDetails[] temp = new groupDetails[mGroupDetails.Length + 1];
				for (int i = 0; i < mGroupDetails.Length; i++) {
					temp[i] = mGroupDetails[i];
				}
				temp[mGroupDetails.Length]	= record;
				mGroupDetails				= temp;
			}
		}
		#endregion
	}
}
