/*
 * Maintains commission expense transactions for reservations and repairs commission records that
 * carry no tax. checkCommissionForReservation is the main path. It uses commissionTranExist to
 * find any expense-type-2 transaction for the reservation in the caller's array, and calculateComm
 * to recompute the commission from the total that commissionableAmount picks out. It then updates
 * that transaction, saves a new one, or cancels old ones through removeCommIfExist, and the last
 * can replace the caller's array through the ref parameter. Separately, getCommissionTrans
 * collects uncancelled, untaxed type 2 or 6 transactions on taxed accounts, and fixTax applies the
 * venue's default taxes to one of them and rewrites its amount. Outside the ChargeMaster
 * group-folio case, a transaction belongs to a reservation by its OriginalReservationID when that
 * is positive, otherwise by its ReservationID.
 */
using System;
using System.Data.OleDb;
using JalvaVel;
namespace BelraBex
{
	public partial class BrameviaCommission
	{
		/// <summary>
		/// One row found by getCommissionTrans; fixTax reads only mTransactionID and mAmount from
		/// it.
		/// </summary>
		public struct CommFixTax 
		{
			public int mTransactionID;
			public int mAccountID;
			public string mComments;
			public decimal mAmount;
		}
		public BrameviaCommission()
		{

		}
		/// <summary>
		/// Returns null, not an empty array, when no row qualifies. Rows with a null Amount are
		/// skipped. The array grows one element per row through addComm, and any failure closes the
		/// connection and is rethrown wrapped with the original as inner exception.
		/// </summary>
		public BrameviaCommission.CommFixTax[] getCommissionTrans()
		{
			BrameviaCommission.CommFixTax[] rtn = null;
			OleDbCommand cmd;
			OleDbDataReader rdr;
			string sqlStr;
			BrameviaCommission.CommFixTax comm;
			OleDbConnection conn=JalvaVel.SdlDB.newConnection();
			try
			{
				sqlStr="SELECT SdTransactions.TransactionID,SdTransactions.AccountID,SdTransactions.Comments,SdTransactions.Amount "+
					" FROM SdTransactions INNER JOIN SdAccounts ON SdTransactions.AccountID=SdAccounts.AccountID"+ 
					" WHERE SdTransactions.Cancel_TransactionID IS NULL AND (Tax1=0 AND Tax2=0 AND Tax3=0 AND Tax4=0 AND Tax5=0) AND SdAccounts.Taxed="+SdlDB.SQLBoolean(true)+" AND (SdTransactions.ExpenseTypeID="+ 2 +" OR SdTransactions.ExpenseTypeID="+ 6 +")";
				cmd=new OleDbCommand(sqlStr, conn);
				conn.Open();
				rdr=cmd.ExecuteReader();
				while (rdr.Read())
				{
					if (!rdr.IsDBNull(3))
					{
						comm=this.initFixTax();
						comm.mTransactionID=SdlDB.SQLGetId(rdr,0);
						comm.mAccountID=SdlDB.SQLGetId(rdr,1);
						comm.mComments=SdlDB.SQLGetString(rdr,2);
						comm.mAmount = (rdr.IsDBNull(3)? 0:rdr.GetDecimal(3));
						this.addComm(comm,ref rtn);
					}
				}
				rdr.Close();
				conn.Close();
			}
			catch(Exception ex)
			{
				conn.Close();
				throw new Exception("Could not get commission transaction IDs",ex);
			}
			return rtn;
		}
		/// <summary>
		/// Returns an empty string when the amount is zero or getTaxInfos gives null. Otherwise it
		/// reloads the transaction by ID, fills tax slots, adds the taxes onto Amount, persists
		/// through editTransaction, and returns one "Updated : " line. The caller's struct itself
		/// is not changed.
		/// </summary>
		public string fixTax(BrameviaCommission.CommFixTax comm)
		{
			string rtn="";
			if (comm.mAmount != 0)
			{
				BrameviaTransaction tmpTran = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Expense); 
				tmpTran.load(comm.mTransactionID);
				// Only the venue's default tax ID is passed; the position of each returned entry,
				// not its ID, decides which Tax field it fills (index 0 to Tax1 through index 4 to
				// Tax5, later entries ignored).
				int[] l=new int[1];
				l[0]=SdlVenues.ActiveVenue.DefaultTax.mTaxID;
				BrameviaTaxes.TaxInfo[] taxInfos=BrameviaTaxes.getTaxInfos(l);
				if (taxInfos != null)
				{
					for (int i=0;i<taxInfos.Length;i++)
					{
						if (taxInfos[i].mIsActive)
						{
							switch(i)
							{
								case 0:
									if (taxInfos[i].mIsActive)
									{
										tmpTran.Tax1ID=taxInfos[i].mTaxID;
										tmpTran.Tax1=tmpTran.calcCommTax(tmpTran.Amount,taxInfos[i]);
									}
									break;
								case 1:
									if (taxInfos[i].mIsActive)
									{
										tmpTran.Tax2ID=taxInfos[i].mTaxID;
										tmpTran.Tax2=tmpTran.calcCommTax(tmpTran.Amount,taxInfos[i]);
									}
									break;
								case 2:
									if (taxInfos[i].mIsActive)
									{
										tmpTran.Tax3ID=taxInfos[i].mTaxID;
										tmpTran.Tax3=tmpTran.calcCommTax(tmpTran.Amount,taxInfos[i]);
									}
									break;
								case 3:
									if (taxInfos[i].mIsActive)
									{
										tmpTran.Tax4ID=taxInfos[i].mTaxID;
										tmpTran.Tax4=tmpTran.calcCommTax(tmpTran.Amount,taxInfos[i]);
									}
									break;
								case 4:
									if (taxInfos[i].mIsActive)
									{
										tmpTran.Tax5ID=taxInfos[i].mTaxID;
										tmpTran.Tax5=tmpTran.calcCommTax(tmpTran.Amount,taxInfos[i]);
									}
									break;
							}
						}
					}
					// Amount becomes gross, e.g. 100 with Tax1 15 and the rest 0 gives 115; Tax
					// fields not set above keep the values loaded with the transaction.
					tmpTran.Amount=tmpTran.Amount+tmpTran.Tax1+tmpTran.Tax2+tmpTran.Tax3+tmpTran.Tax4+tmpTran.Tax5;
					tmpTran.editTransaction("Amount changed to "+tmpTran.Amount.ToString("0.00"));
					rtn = rtn+"Updated : "+tmpTran.Comments+"\n";
				}
			}
			return rtn;
		}
		/// <summary>
		/// Every field must be assigned before the local struct can be returned, so IDs start at
		/// -1, the comment empty and the amount zero.
		/// </summary>
		BrameviaCommission.CommFixTax initFixTax()
		{
			BrameviaCommission.CommFixTax rtn;
			rtn.mTransactionID=-1;
			rtn.mAccountID=-1;
			rtn.mComments="";
			rtn.mAmount=0;
			return rtn;
		}
		/// <summary>
		/// Appends by copying into an array one element longer, so each call copies all earlier
		/// elements; a null array becomes a one-element array. The ref parameter is how the new
		/// array reaches the caller.
		/// </summary>
		void addComm(BrameviaCommission.CommFixTax comm,ref BrameviaCommission.CommFixTax[] commArr)
		{
			BrameviaCommission.CommFixTax[] tmpCommArr = null;
			if (commArr==null)
			{
				commArr=new BrameviaCommission.CommFixTax[1];
				commArr[0]=comm;
			}
			else
			{
				tmpCommArr=new BrameviaCommission.CommFixTax[commArr.Length+1];
				for(int i=0;i<commArr.Length;i++)
				{
					tmpCommArr[i]=commArr[i];
				}
				tmpCommArr[commArr.Length]=comm;
			}
			// Only the extend branch sets tmpCommArr, so this swap happens only when an existing
			// array was grown.
			if (tmpCommArr != null)
				commArr=tmpCommArr;
		}
		/// <summary>
		/// Cancels every uninvoiced expense-type-2 transaction in the array that belongs to the
		/// reservation. When anything was cancelled, the array is reloaded by GroupReservationFolio
		/// if that is positive, else by ReservationID, so the caller sees the cancellations;
		/// otherwise the array is left as passed.
		/// </summary>
		private static void removeCommIfExist(ref BrameviaTransaction[] resTranArray,BrameviaReservation res)
		{
			bool cancelled=false;
			string comment="Commission reversed due to change in account.";
			BrameviaTransaction resTran=new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Expense);
			if (resTranArray != null)
			{
				for (int n=0;n<resTranArray.Length;n++)
				{
					// A transaction with OriginalReservationID 0 and ReservationID 57 matches
					// reservation 57, while one with OriginalReservationID 12 never matches 57
					// even if its ReservationID is 57.
					if ((resTranArray[n].OriginalReservationID > 0 && resTranArray[n].OriginalReservationID == res.ReservationID) || resTranArray[n].OriginalReservationID <= 0 && resTranArray[n].ReservationID == res.ReservationID)
					{
						if (resTranArray[n].ExpenseTypeID == 2)
						{
							if (!resTranArray[n].isInvoiced(resTranArray[n].TransactionID))
							{
								resTranArray[n].cancelTransaction(comment);
								cancelled=true;
							}
						}
					}
				}
			}
			if (cancelled)
			{
				if (res.GroupReservationFolio > 0)
					resTranArray = resTran.getResGroupTrans(res.GroupReservationFolio,true);
				else
					resTranArray = resTran.getResGroupTrans(res.ReservationID,false);
			}
		}
		/// <summary>
		/// Returns at once for status IDs 3 and 4. Without a positive OtherAccID, any uninvoiced
		/// commission is removed. With one, an existing commission stays untouched when
		/// CommissionRecalc is false or it is on an invoice. When none exists, the flag is switched
		/// on in memory and in the database so later calls keep recalculating.
		/// </summary>
		public static void checkCommissionForReservation(ref BrameviaTransaction[] tranArray,BrameviaReservation res)
		{
			if (res.ReservationStatusID == 4 || res.ReservationStatusID == 3)
				return;
			if (res.OtherAccID > 0)
			{
				int tranID=-1;
				BrameviaTransaction commTran = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Expense); 
				// commAmount sums all matching commission amounts; commTran and tranID come from
				// the last match in array order, and tranID stays -1 when there is none.
				decimal commAmount=commissionTranExist(res,out tranID,ref commTran,tranArray);
				if (tranID > 0)
				{
					if (!res.CommissionRecalc) return;
					if (BrameviaTransaction.isOnInvoice(tranID)) return;
				}
				else
				{
					if (!res.CommissionRecalc)
					{
						res.CommissionRecalc = true;
						BrameviaReservation.setCommissionRecalc(res.ReservationID,true);
					}
				}
				// A zero result removes commission, a changed existing amount is updated and
				// swapped into the array, and a new nonzero amount is saved.
				calculateComm(ref commTran,res,tranArray);
				if (commTran.Amount==0)
				{
					removeCommIfExist(ref tranArray,res);
				}
				else
				{
					if (tranID>0)
					{
						// Both amounts are rounded through two-decimal strings before comparing,
						// so -12.344 and -12.341 both become -12.34 and cause no update.
						if (decimal.Parse(commTran.Amount.ToString("0.00"))!=decimal.Parse(commAmount.ToString("0.00")))
						{
							commTran.updateCommissionAmount();
							if (tranArray != null)
							{
								for (int n=0;n<tranArray.Length;n++)
								{
									if (tranArray[n].ExpenseTypeID == 2)
									{
										if ((tranArray[n].OriginalReservationID > 0 && tranArray[n].OriginalReservationID == res.ReservationID) || tranArray[n].OriginalReservationID <= 0 && tranArray[n].ReservationID == res.ReservationID)
										{
											// Replaces the first commission entry for this
											// reservation so the caller's array shows the new
											// amount without a reload.
											tranArray[n]=commTran;
											break;
										}
									}
								}
							}
						}
					}
					else
					{
						if (commTran.Amount != 0)
						{
							// The new transaction is saved first and added to the array only when
							// the caller supplied one.
							commTran.saveResTran();
							if (tranArray != null)
								BrameviaTransaction.addTranToTranArray(commTran,ref tranArray);
						}
					}
				}
			}
			else
			{
				removeCommIfExist(ref tranArray,res);			
			}
		}
		/// <summary>
		/// Sums accommodation lines always, and other lines only when the venue does not limit
		/// commission to accommodation, the line's PackageID equals the reservation's RateNameID,
		/// that rate is a package, and the line has a product or levy. E.g. accommodation 200 plus
		/// a package line of 30 gives 230, or 200 with CommOnAccomOnly set.
		/// </summary>
		private static decimal commissionableAmount(BrameviaTransaction[] tranArray,BrameviaReservation res)
		{
			decimal rtn=0;
			if (tranArray != null)
			{
				for (int n=0;n<tranArray.Length;n++)
				{
					// With ChargeMaster and a positive group folio, every element passes this test
					// regardless of its reservation IDs.
					if ((res.ChargeMaster && res.GroupReservationFolio > 0) || ((tranArray[n].OriginalReservationID > 0 && tranArray[n].OriginalReservationID == res.ReservationID) || tranArray[n].OriginalReservationID <= 0 && tranArray[n].ReservationID == res.ReservationID))
					{
						if (tranArray[n].ProductID> 0 && BrameviaProducts.isAccommodation(tranArray[n].ProductID))
						{
							rtn = rtn+tranArray[n].Amount;
						}
						else
						{
							if (!SdlVenues.ActiveVenue.CommOnAccomOnly)
							{
								if (tranArray[n].PackageID==res.RateNameID)
								{
									if (BrameviaRateNames.isPackage(res.RateNameID))
									{
										if (tranArray[n].ProductID > 0 || tranArray[n].LevyID > 0)
										{
											rtn = rtn+tranArray[n].Amount;
										}
									}
								}
							}
						}

					}
				}
			}
			return rtn;
		}
		/// <summary>
		/// Returns the sum of matching expense-type-2 amounts; pTran and transactionID take the
		/// last match, and stay as passed and -1 when nothing matches. Under ChargeMaster with a
		/// group folio, every type-2 transaction matches.
		/// </summary>
		private static decimal commissionTranExist(BrameviaReservation res,out int transactionID,ref BrameviaTransaction pTran,BrameviaTransaction[] tranArray)
		{
			decimal rtn=0;
			transactionID = -1;
			if (tranArray != null)
			{
				for (int n=0;n<tranArray.Length;n++)
				{
					if (tranArray[n].ExpenseTypeID == 2)
					{
						if (res.ChargeMaster && res.GroupReservationFolio > 0)
						{
							pTran = tranArray[n];
							rtn = rtn + tranArray[n].Amount;
							transactionID=tranArray[n].TransactionID;
						}
						else
						{
							if ((tranArray[n].OriginalReservationID > 0 && tranArray[n].OriginalReservationID == res.ReservationID) || tranArray[n].OriginalReservationID <= 0 && tranArray[n].ReservationID == res.ReservationID)
							{
								pTran = tranArray[n];
								rtn = rtn + tranArray[n].Amount;
								transactionID=tranArray[n].TransactionID;
							}
						}
					}
				}
			}
			return rtn;
		}
		/// <summary>
		/// Writes the commission onto tran as the negated percentage of the commissionable amount,
		/// e.g. 230 at 10 percent gives -23. A zero or negative base zeroes amount and taxes, while
		/// a non-positive percentage or OtherAccID leaves tran as it was.
		/// </summary>
		private static void calculateComm(ref BrameviaTransaction tran,BrameviaReservation res,BrameviaTransaction[] tranArray)
		{
			decimal commAmount = 0 ; 
			decimal amount = 0 ; 
			amount=commissionableAmount(tranArray,res);
			if (amount<=0)
			{
				tran.Tax1=0;
				tran.Tax2=0;
				tran.Tax3=0;
				tran.Tax4=0;
				tran.Tax5=0;
				tran.Amount=0;
			}
			else
			{
				if (res.OtherAccID > 0)
				{
					double commPercentage=BrameviaAccountRates.getCommPercentage(res.OtherAccID,res.RateNameID);
					if (commPercentage > 0)
					{
						SdlExpenseType expenseType=null;
						if (!SdlAccount.isTaxable(res.OtherAccID))
						{
							commAmount=(decimal)((float)amount*commPercentage/100)*-1;
							tran.Tax1=0;
							tran.Tax2=0;
							tran.Tax3=0;
							tran.Tax4=0;
							tran.Tax5=0;
						}
						else
						{
							// Taxes are applied only when both the account and expense type 2 are
							// taxable; each active default tax is computed on the negative amount
							// into the slot matching its position.
							expenseType=SdlExpenseTypes.getExpenseType(2);
							if (!expenseType.IsTaxable)
							{
								commAmount=(decimal)((float)amount*commPercentage/100)*-1;
								tran.Tax1=0;
								tran.Tax2=0;
								tran.Tax3=0;
								tran.Tax4=0;
								tran.Tax5=0;
							}
							else
							{
								commAmount=(decimal)((float)amount*commPercentage/100)*-1;
								int[] l=new int[1];
								l[0]=SdlVenues.ActiveVenue.DefaultTax.mTaxID;
								BrameviaTaxes.TaxInfo[] taxInfos=BrameviaTaxes.getTaxInfos(l);
								if (taxInfos != null)
								{
									for (int i=0;i<taxInfos.Length;i++)
									{
										if (taxInfos[i].mIsActive)
										{
											switch(i)
											{
												case 0:
													tran.Tax1ID=taxInfos[i].mTaxID;
													tran.Tax1=BrameviaTransaction.calcTax(commAmount,taxInfos[i],DateTime.Now);
													break;
												case 1:
													tran.Tax2ID=taxInfos[i].mTaxID;
													tran.Tax2=BrameviaTransaction.calcTax(commAmount,taxInfos[i],DateTime.Now);
													break;
												case 2:
													tran.Tax3ID=taxInfos[i].mTaxID;
													tran.Tax3=BrameviaTransaction.calcTax(commAmount,taxInfos[i],DateTime.Now);
													break;
												case 3:
													tran.Tax4ID=taxInfos[i].mTaxID;
													tran.Tax4=BrameviaTransaction.calcTax(commAmount,taxInfos[i],DateTime.Now);
													break;
												case 4:
													tran.Tax5ID=taxInfos[i].mTaxID;
													tran.Tax5=BrameviaTransaction.calcTax(commAmount,taxInfos[i],DateTime.Now);
													break;
											}
										}
									}
								}
							}
						}
						tran.Amount=commAmount;
						tran.AccountID=res.OtherAccID;
						// Under a charged master folio the commission posts to the group folio,
						// though the comment still names the individual reservation.
						if (res.ChargeMaster && res.GroupReservationFolio > 0)
						{
							tran.ReservationID=res.GroupReservationFolio;
						}
						else
						{
							tran.ReservationID=res.ReservationID;
						}
						tran.ExpenseTypeID=2;
						tran.DateEffective=res.DateDeparture;
						tran.Comments=SdlExpenseTypes.getDescription(2)+" on Folio: "+res.ReservationID.ToString();
					}
				}
			}
		}
	}
}
