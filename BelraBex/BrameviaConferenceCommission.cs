/*
 * Posts the commission expense for a conference booking against an account and keeps one
 * commission transaction in step with the conference's other transactions. addCommConference takes
 * the accommodation and conference amount of each transaction and applies the account's commission
 * percentage for that transaction's rate. It works out tax on each result and totals everything
 * into one negative expense of the commission type. It then removes old commission when the total
 * is zero, adjusts the existing uninvoiced commission when the total has changed, or saves a new
 * one and appends it. The caller's array is passed by ref because these steps may replace it or
 * set it to null.
 */
using System;
using System.Data.OleDb;
using System.Windows.Forms;
using JalvaVel;
using System.Security;
using GarletorExpenseType = BelraBex.SdlExpenseType;
using GarletorExpenseTypes = BelraBex.SdlExpenseTypes;

namespace BelraBex
{
	public class BrameviaConferenceCommission
	{
		/// <summary>
		/// Expense type ID used in every method here to recognise commission transactions, and used
		/// to tag the new one.
		/// </summary>
		private const int CommissionExpenseType = 2;

		public BrameviaConferenceCommission()
		{
		}
		/// <summary>
		/// Cancels each commission transaction in the array that is not yet invoiced, with desc as
		/// the reason; invoiced ones are left standing.
		/// </summary>
		public void removeCommIfExistConference(ref BrameviaTransaction[] tranArray)
		{
			string desc = "Commission reversed due to change in account.";
			if(tranArray!=null)
			{
				// With a single commission transaction the caller's array becomes null, even when
				// that transaction was invoiced and so was not cancelled.
				if(tranArray.Length ==1 && tranArray[0].ExpenseTypeID == CommissionExpenseType)
				{
					if(!tranArray[0].isInvoiced(tranArray[0].TransactionID))
					{
						tranArray[0].cancelTransaction(desc);
					}
					tranArray = null;
				}
				else
				{
					for(int i=0;i<tranArray.Length;i++)
					{
						if(tranArray[i].ExpenseTypeID == CommissionExpenseType)
						{
							if(!tranArray[i].isInvoiced(tranArray[i].TransactionID))
							{
								tranArray[i].cancelTransaction(desc);
							}
						}
					}
					// With any other array the result goes to refreshTranArray by ref, which may
					// hand back a different array.
					BrameviaTransaction.refreshTranArray(ref tranArray);
				}
			}
		}

		/// <summary>
		/// No commission accrues unless accountID is positive and the account has a positive
		/// percentage for the rate; the resulting zero total then leads to removal of existing
		/// commission. A null trans does nothing at all.
		/// </summary>
		public void addCommConference(ref BrameviaTransaction[] trans,int accountID,
			int confID,DateTime effectiveDate)
		{
			int tranID = -1;
			double commPercentage = 0;
			decimal existingComm = 0;
			decimal commAmount = 0;
			decimal commAmountTemp = 0;
			decimal commTotal = 0;
			decimal commTax1 = 0;
			decimal commTax2 = 0;
			decimal commTax3 = 0;
			decimal commTax4 = 0;
			decimal commTax5 = 0;

			BrameviaTransaction commTran = null;

			if(trans != null)
			{
				// existingComm is the sum of every commission transaction already present, and
				// tranID is the ID of the last one found.
				existingComm = commissionTranExistConference(trans,
					out tranID);
				// One transaction object serves as scratch space for per-transaction taxes and, at
				// the end, as the commission record itself.
				commTran = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Expense);
				if(trans != null)
				{
					for(int i=0;i<trans.Length;i++)
					{
						// The percentage is looked up for each transaction's rate, so transactions
						// on different rates can earn different percentages. Amounts that are not
						// positive, such as other products or credits, are skipped.
						commAmountTemp = commissionableAmountConference(trans[i]);
						commPercentage = 
							BrameviaAccountRates.getCommPercentage(accountID,
							BrameviaReservation.getRateNameID(trans[i].ReservationID));
						if(commAmountTemp>0)
						{
							if(accountID > 0)
							{
								if(commPercentage > 0)
								{

									if(!GarletorAccount.isTaxable(accountID))
									{
										// The percentage is applied through float and then
										// negated; for example, 200 at 10 percent gives a
										// commission amount of -20.
										commAmount =  (decimal)((float)commAmountTemp *
											commPercentage/100) * -1;
										int[] taxIDs = new int[1];
										// Only the active venue's default tax is requested. The
										// tax info at position j fills Tax(j+1), and positions
										// past 4 are ignored.
										taxIDs[0] = GarletorVenues.ActiveVenue.DefaultTax.mTaxID;
										BrameviaTaxes.TaxInfo[] ti = 
											BrameviaTaxes.getTaxInfos(taxIDs);
										if(ti != null)
										{
											for(int j = 0;j < ti.Length;j++)
											{
												if(ti[j].mIsActive)
												{
													switch(j)
													{
														case 0:
															commTran.Tax1 = BrameviaTransaction.
																calcTax(commAmount,
																ti[j],
																DateTime.Now);
															break;
														case 1:
															commTran.Tax2 = BrameviaTransaction.
																calcTax(commAmount,
																ti[j],
																DateTime.Now);
															break;
														case 2:
															commTran.Tax3 = BrameviaTransaction.
																calcTax(commAmount,
																ti[j],
																DateTime.Now);
															break;
														case 3:
															commTran.Tax4 = BrameviaTransaction.
																calcTax(commAmount,
																ti[j],
																DateTime.Now);
															break;
														case 4:
															commTran.Tax5 = BrameviaTransaction.
																calcTax(commAmount,
																ti[j],
																DateTime.Now);
															break;
													}
												}
											}
										}
										// For a non-taxable account the computed taxes are taken
										// out of the amount and then cleared, so the commission
										// carries no separate tax. For example, if calcTax returns
										// -2 for -20, the amount becomes -18 and every tax field
										// is 0.
										commAmount = commAmount-commTran.Tax1-commTran.Tax2-commTran.Tax3-commTran.Tax4-commTran.Tax5;
										commTran.Tax1 = 0;
										commTran.Tax2 = 0;
										commTran.Tax3 = 0;
										commTran.Tax4 = 0;
										commTran.Tax5 = 0;
									}
									else
									{
										// A taxable account still gets this tax-inclusive
										// treatment when the commission expense type is not
										// taxable; tax amounts are kept apart only when both are
										// taxable.
										GarletorExpenseType expens=GarletorExpenseTypes.getExpenseType(CommissionExpenseType);
										if(expens.IsTaxable==false)
										{
											commAmount =  (decimal)((float)commAmountTemp *
												commPercentage/100) * -1;
											int[] taxIDs = new int[1];
											taxIDs[0] = GarletorVenues.ActiveVenue.DefaultTax.mTaxID;
											BrameviaTaxes.TaxInfo[] ti = 
												BrameviaTaxes.getTaxInfos(taxIDs);
											if(ti != null)
											{
												for(int j = 0;j < ti.Length;j++)
												{
													if(ti[j].mIsActive)
													{
														switch(j)
														{
															case 0:
																commTran.Tax1 = BrameviaTransaction.
																	calcTax(commAmount,
																	ti[j],
																	DateTime.Now);
																break;
															case 1:
																commTran.Tax2 = BrameviaTransaction.
																	calcTax(commAmount,
																	ti[j],
																	DateTime.Now);
																break;
															case 2:
																commTran.Tax3 = BrameviaTransaction.
																	calcTax(commAmount,
																	ti[j],
																	DateTime.Now);
																break;
															case 3:
																commTran.Tax4 = BrameviaTransaction.
																	calcTax(commAmount,
																	ti[j],
																	DateTime.Now);
																break;
															case 4:
																commTran.Tax5 = BrameviaTransaction.
																	calcTax(commAmount,
																	ti[j],
																	DateTime.Now);
																break;
														}
													}
												}
											}
											commAmount = commAmount-commTran.Tax1-commTran.Tax2-commTran.Tax3-commTran.Tax4-commTran.Tax5;
											commTran.Tax1 = 0;
											commTran.Tax2 = 0;
											commTran.Tax3 = 0;
											commTran.Tax4 = 0;
											commTran.Tax5 = 0;
										}
										else
										{
											commAmount =  (decimal)((float)commAmountTemp *
												commPercentage/100) * -1;
											int[] taxIDs = new int[1];
											taxIDs[0] = GarletorVenues.ActiveVenue.DefaultTax.mTaxID;
											BrameviaTaxes.TaxInfo[] ti =
												BrameviaTaxes.getTaxInfos(taxIDs);
											if (ti != null)
											{
												for(int j = 0;j < ti.Length;j++)
												{
													if(ti[j].mIsActive)
													{
														switch(j)
														{
															case 0:
																// Only this branch also records the tax IDs on the
																// commission transaction.
																commTran.Tax1ID = ti[j].mTaxID;
																commTran.Tax1 = BrameviaTransaction.
																	calcTax(commAmount,
																	ti[j],
																	DateTime.Now);
																break;
															case 1:
																commTran.Tax2ID = ti[j].mTaxID;
																commTran.Tax2 = BrameviaTransaction.
																	calcTax(commAmount,
																	ti[j],
																	DateTime.Now);
																break;
															case 2:
																commTran.Tax3ID = ti[j].mTaxID;
																commTran.Tax3 = BrameviaTransaction.
																	calcTax(commAmount,
																	ti[j],
																	DateTime.Now);
																break;
															case 3:
																commTran.Tax4ID = ti[j].mTaxID;
																commTran.Tax4 = BrameviaTransaction.
																	calcTax(commAmount,
																	ti[j],
																	DateTime.Now);
																break;
															case 4:
																commTran.Tax5ID = ti[j].mTaxID;
																commTran.Tax5 = BrameviaTransaction.
																	calcTax(commAmount,
																	ti[j],
																	DateTime.Now);
																break;
														}
													}
												}
											}
										}
									}
									// Each transaction's amount and taxes are added into running
									// totals, which become the single commission record's values.
									commTotal += commAmount;
									commTax1 += commTran.Tax1;
									commTax2 += commTran.Tax2;
									commTax3 += commTran.Tax3;
									commTax4 += commTran.Tax4;
									commTax5 += commTran.Tax5;
								}
							}
						}
					}
				}
				// The scratch tax fields are overwritten with the totals. ReservationID is -1, and
				// ConfResID carries the conference ID instead.
				commTran.Amount = commTotal;
				commTran.Tax1 = commTax1;
				commTran.Tax2 = commTax2;
				commTran.Tax3 = commTax3;
				commTran.Tax4 = commTax4;
				commTran.Tax5 = commTax5;
				commTran.AccountID = accountID;
				commTran.ReservationID = -1;
				commTran.ConfResID = confID;
				commTran.ExpenseTypeID = CommissionExpenseType;
				commTran.DateEffective = effectiveDate;
				commTran.Comments = GarletorExpenseTypes.getDescription(CommissionExpenseType)+
					" on Conference: "+
					confID.ToString();
				// A zero total, for example when no transaction is commissionable, cancels
				// existing uninvoiced commission instead of saving a zero record.
				if(commTran.Amount ==0)
				{
					removeCommIfExistConference(ref trans);
				}
				else
				{
					if(existingComm !=0)
					{
						// An unchanged total leaves everything as it is. A changed total updates
						// only the commission transaction whose ID is tranID, and only when it is
						// not on an invoice; its array slot is then replaced by the new record.
						if(commTran.Amount != existingComm)
						{
							if(trans !=null)
							{
								for(int i=0;i<trans.Length;i++)
								{
									if(trans[i].ExpenseTypeID == CommissionExpenseType)
									{
										if(trans[i].TransactionID == tranID)
										{
											if(BrameviaTransaction.isOnInvoice(tranID))
												break;
											else
											{
												commTran.TransactionID = tranID;
												commTran.updateCommissionAmount();
												trans[i] = commTran;
												break;
											}

										}
									}
								}
							}
						}
					}
					else
					{
						// With no earlier commission, the new record is saved and appended to the
						// caller's array.
						commTran.saveResTran();
						BrameviaTransaction.addTranToTranArray(commTran,ref trans);

					}
				}

			}
		}
		/// <summary>
		/// Returns the full amount of the transaction when its product is accommodation or a
		/// conference product, and 0 for a null transaction, a missing product or any other
		/// product.
		/// </summary>
		private decimal commissionableAmountConference(BrameviaTransaction tran)
		{
			decimal amount = 0;
			if(tran != null)
			{
				if(tran.ProductID > 0)
				{
					if(BrameviaProducts.isAccommodation(tran.ProductID))
					{
						amount = amount + tran.Amount;
					}					
					else if(BrameviaProducts.isConference(tran.ProductID))
					{
						amount = amount + tran.Amount;
					}
				}
			}
			return amount;
		}
		/// <summary>
		/// All commission transactions are summed, so earlier commissions of -10 and -5 give -15,
		/// which is compared with the new total as one figure.
		/// </summary>
		private decimal commissionTranExistConference(BrameviaTransaction[] tranArray,
			out int tranID)
		{
			tranID =-1;
			decimal comm=0;
			if(tranArray != null)
			{
				for(int i=0;i<tranArray.Length;i++)
				{
					if(tranArray[i].ExpenseTypeID == CommissionExpenseType)
					{
						comm = comm + tranArray[i].Amount;
						tranID = tranArray[i].TransactionID;
					}
				}
			}
			return comm;
		}

	}
}
