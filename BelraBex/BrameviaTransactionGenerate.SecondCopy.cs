using System;

using JalvaVel;
using static JalvaVel.SdlDB;

namespace BelraBex
{
	/// <summary>
	/// Builds income transactions for reservation dates from monthly rate tables, levies and up to
	/// five taxes. State such as mRes, mTrans, mChargeTransactions, the month rates and the levies
	/// lives in fields, so calls on one instance overwrite each other's state.
	/// </summary>
	public class BrameviaTransactionGenerate
	{
		private BrameviaReservation mRes = null;
		private BrameviaTransaction[] mTrans = null;
		/// <summary>
		/// This is the working list for one date, rebuilt by each getPrice call. genTrans copies
		/// the lines with a positive quantity into mTrans.
		/// </summary>
		public BrameviaTransaction[] mChargeTransactions = null;
		private BrameviaTaxes.TaxInfo[] mTax = null;
		private BrameviaLevies.RateLevyInfo[] mLevies = null;
		private BrameviaMonthRates mMonthRates = null;

		private int mRateNameID = -1;


		public BrameviaTransactionGenerate()
		{
		}

		// method to charge a product
		public BrameviaTransaction[] chargeProduct(BrameviaReservation pRes, int pProdID, int pRateNameID, DateTime pEffectiveDate, int pAccID)
		{
			// mTrans is reset so only this product's lines are returned. There is no per-date
			// duplicate check here, and autoBill false lets the product's rate type choose the
			// pricing path.
			mTrans = null;

			mRes = pRes;

			genTrans(pProdID, pRateNameID, pEffectiveDate, false, 0, pAccID);

			return mTrans;
		}

		// method to charge a reservation (complete)
		public BrameviaTransaction[] chargeReservation(BrameviaReservation pRes, bool pDoSave)
		{
			return genTrans(pRes, pDoSave, false);
		}


		// method to charge a quote (complete)
		public BrameviaTransaction[]	chargeQuote(BrameviaReservation pRes)
		{
			// Quotes are never saved. The quote flag only reaches the per-date duplicate check.
			return genTrans(pRes, false, true);
		}

		// method to charge a whole group's reservations (complete)
		public void chargeGroupReservations(int pGroupResID, bool pAllocateMaster)
		{
			BrameviaReservation tRes = new BrameviaReservation(SdlVenues.ActiveVenue, pGroupResID);
			BrameviaReservation[] tReservs = tRes.getGroupResers(tRes);

			foreach (BrameviaReservation tres in tReservs) 
			{
				BrameviaReservation.BillAccount tBillAccount;
				// A struct local must have every field assigned before it is passed, so
				// DisplayText and ContactID are set even when they go unused.
				tBillAccount.DisplayText = "";
				tBillAccount.ContactID = -1;

				if (pAllocateMaster) {
					// Each member is billed to the master's agent, or to the master's contact when
					// there is no agent. The rows carry the master's reservation ID as pResID, and
					// the over-charge check runs against the master.
					tBillAccount.AccountID = tRes.AgentID;
					// if there is no agent
					if (!(tBillAccount.AccountID > 0))
						tBillAccount.ContactID = tRes.ContactID;

					// check if the over-charge will cause a problem
					BrameviaTransaction.checkOverCharge(true, tRes, genTrans(tres, tRes.ReservationID, tRes.AgentID, true, false, tBillAccount));
				} else {
					// check if the over-charge will cause a problem
					BrameviaTransaction.checkOverCharge(true, tres, genTrans(tres, true, false));
				}
			}

		}


		// method to charge a group reservation (complete)
		public void chargeGroupReservation(int pGroupResID, int pResID)
		{
			// get the reservation
			BrameviaReservation tRes = new BrameviaReservation(SdlVenues.ActiveVenue, pGroupResID);
			BrameviaReservation pRes = new BrameviaReservation(SdlVenues.ActiveVenue, pResID);
			BrameviaReservation.BillAccount tBillAccount;
			tBillAccount.DisplayText = "";
			tBillAccount.ContactID = -1;

			// When ChargeMaster is set, the member is billed to the master's agent or contact.
			// Otherwise it is billed to its own account.
			if (tRes.ChargeMaster) {
				tBillAccount.AccountID = tRes.AgentID;
				// if there is no agent
				if (!(tBillAccount.AccountID > 0))
					tBillAccount.ContactID = tRes.ContactID;
				// check if the over-charge will cause a problem
				BrameviaTransaction.checkOverCharge(true, tRes, genTrans(pRes, tRes.ReservationID, tRes.AgentID, true, false, tBillAccount));
			}	else {
				// check if the over-charge will cause a problem
				BrameviaTransaction.checkOverCharge(true, pRes, genTrans(pRes, true, false));
			}
		}


		/// <summary>
		/// The agent is billed when AgentID is positive, otherwise the contact. ContactID stays -1
		/// when an agent is billed.
		/// </summary>
		private BrameviaTransaction[] genTrans(BrameviaReservation pRes, bool pDoSave, bool pIsQuote)
		{
			BrameviaReservation.BillAccount tBillAccount;
			tBillAccount.DisplayText = "";
			tBillAccount.ContactID = -1;

			tBillAccount.AccountID = pRes.AgentID;
			// if there is no agent
			if (!(tBillAccount.AccountID > 0))
				tBillAccount.ContactID = pRes.ContactID;
      
            return genTrans(pRes, pRes.ReservationID, pRes.AgentID, pDoSave, pIsQuote, tBillAccount);
		}


		// method to charge a reservation
		private BrameviaTransaction[] genTrans(BrameviaReservation pRes, int pResID, int pAccID, bool pDoSave, bool pIsQuote, BrameviaReservation.BillAccount billAccount)
		{
			mTrans = null;

			mRes = pRes;

			if (pDoSave) {
				// Saving a quote is never done, and null is returned without charging.
				if (pIsQuote)
					return null;
				else
				{	
					// With no guests, nothing is charged or saved, and null is returned.
					if (pRes.Adults + pRes.Child1 + pRes.Child2 + pRes.Child3 == 0)
						return null;
					else
					{						
						// generate all the trans using the do not save option
						BrameviaTransaction[] tmpTrans = genTrans(false);

						// now save them to the db
						if (tmpTrans != null)
						{
							for (int cnt=0; cnt<tmpTrans.Length; cnt++)
							{
									// Taxes and Amount are multiplied by Quantity before create,
									// so saved rows and the returned array hold line totals, not
									// unit values. For example, Amount 100 with Quantity 3 is
									// saved as 300.
									tmpTrans[cnt].Tax1 = tmpTrans[cnt].Tax1 * tmpTrans[cnt].Quantity;
									tmpTrans[cnt].Tax2 = tmpTrans[cnt].Tax2 * tmpTrans[cnt].Quantity;
									tmpTrans[cnt].Tax3 = tmpTrans[cnt].Tax3 * tmpTrans[cnt].Quantity;
									tmpTrans[cnt].Tax4 = tmpTrans[cnt].Tax4 * tmpTrans[cnt].Quantity;
									tmpTrans[cnt].Tax5 = tmpTrans[cnt].Tax5 * tmpTrans[cnt].Quantity;

									tmpTrans[cnt].Amount = tmpTrans[cnt].Amount * tmpTrans[cnt].Quantity;
									// pResID can be the group master's ID while the third argument
									// is the member's own reservation ID.
									tmpTrans[cnt].create(pAccID, pResID, pRes.ReservationID, 
										tmpTrans[cnt].ProductID, tmpTrans[cnt].PaymentTypeID,
										false, false, false, false);
							}
						}

						return tmpTrans;
					}
				}

			}	else {
				return genTrans(pIsQuote);
			}
		}


		// method to charge the reservation
		private BrameviaTransaction[] genTrans(bool pIsQuote)
		{
			// counter
			int toCnt = 0;

			// Without a reservation, null is returned.
			if (mRes == null)
				return null;

			// get all the date for this reservation
			DateTime[] effdate = BrameviaReservation.getDates(mRes);
			if (effdate == null)
				return null;
			else
			{
				// transaction functions
				BrameviaTransaction tDateEff = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);

				// for each date, charge the products
				for (int cnt=0; cnt<effdate.Length; cnt++)
				{
					// first check to make sure there is no charges tran for this date
					if (!tDateEff.tranExist(mRes.ProductID, mRes.ReservationID, effdate[cnt], pIsQuote))
					{
						// charge a product
                        genTrans(mRes.ProductID, mRes.RateNameID, effdate[cnt], true, toCnt, mRes.AgentID);
						toCnt++;
					}
				}
			}

			return mTrans;
		}


		/// <summary>
		/// This charges one date and appends to mTrans. A rateNameID that is not positive charges
		/// nothing.
		/// </summary>
		private void genTrans(int productID, int rateNameID, 
			DateTime effectiveDate, bool autoBill, int counter, int pAccountID)
		{
			// make sure we have a rateName
			if (rateNameID  > 0)
			{
				// get the tran from the dates in the reservation date

				// check if we will post the rate to the tran class
				if (autoBill)
				{
					// accom, package, etc. rates are always sliding
					getSlidingPrice(rateNameID, productID, effectiveDate, mRes.Adults, mRes.Child1, 
						mRes.Child2, mRes.Child3, counter);
				}	else {
					// we do not post the amounts straight to normal tran class, but rather collate the
					// tran ourselves

					/***************************************************************
					 * Packages never look at baseproduct, because they are for all packages the way they work tells the difference between the   product and base product.
					 * Accoms and conferences always look at product and not at other products...we look at product and not baseproducts for other products (i.e. the guest last year charged...the current price we try find...if the price is not found we move on)
					 * If we are not charging to accom or package then it must be a base item...that when chargeMaster off it must check the "children of the base product" to see if the actual product has a special and if not kick in the base price...call the method as BasedRate
					 ***************************************************************/

					// we need to add all the extra levies, etc.
					if (BrameviaRateNames.isPackage(rateNameID) || 
						BrameviaProducts.isAccommodation(productID) || 
						BrameviaProducts.isConference(productID)) 
					{
						// This prices the reservation's own product, not productID, for packages,
						// accommodation and conferences.
						getSlidingPrice(rateNameID, mRes.ProductID, effectiveDate, mRes.Adults, mRes.Child1, 
							mRes.Child2, mRes.Child3, counter);

					}
					else 
					{
						// The product's rate type for that date picks the pricing path. Any other
						// type calls no pricer.
						SdlDB.RateTypeConsts rateType = BrameviaMonthRates.getRateType(productID, rateNameID, effectiveDate);

						if (rateType == RateTypeConsts.PER_UNIT) 
						{
							getPerUnitPrice(rateNameID, productID, effectiveDate);
						} 
						else if (rateType == RateTypeConsts.PER_PERSON) 
						{
							getPerPersonPrice(rateNameID, productID, effectiveDate, mRes.Adults, mRes.Child1, 
								mRes.Child2, mRes.Child3);
						} 
						else if (rateType == RateTypeConsts.SLIDING) 
						{
							getSlidingPrice(rateNameID, productID, effectiveDate, mRes.Adults, mRes.Child1, 
								mRes.Child2, mRes.Child3, counter);
						}
					}
				}

				if (mChargeTransactions != null)
				{
					for (int toCnt=0; toCnt<mChargeTransactions.Length; toCnt++)
					{
						// Only lines with a positive quantity reach mTrans. Any other lines stay
						// in mChargeTransactions only.
						if (mChargeTransactions[toCnt].Quantity > 0)
						{
							// work out the taxes for the tran only if we have something in the array
							// of trans
							BrameviaTaxes.TaxInfo[] tempTaxInfos = null;
							// Product lines take their taxes from the product type, and levy lines
							// from the levy's own tax list.
							if	(mChargeTransactions[toCnt].ProductID > 0)
							{
								// check which taxes we need to calc from the product types
								int productTypeID = BrameviaProducts.getProductTypeID(mChargeTransactions[toCnt].ProductID);
								tempTaxInfos = BrameviaTaxes.getTaxInfos(productTypeID);
							} else if	(mChargeTransactions[toCnt].LevyID > 0) {
								// check which taxes we need to calc from the levies
								int[] taxes = null;
								taxes = BrameviaLevies.getTaxes(mChargeTransactions[toCnt].LevyID);
								tempTaxInfos = BrameviaTaxes.getTaxInfos(taxes);
							}
							
							// work out the taxes
							if (tempTaxInfos != null)
							{
								for (int taxCnt=0; taxCnt<tempTaxInfos.Length; taxCnt++)
								{
									// Taxes are placed by position: index 0 goes to Tax1 and index
									// 4 to Tax5, and a sixth or later entry is ignored. An
									// inactive tax leaves its slot as it was. Active slots are
									// recalculated here with arrival and departure dates,
									// overwriting what addTran set.
									switch (taxCnt)
									{
										case 0:
											if (tempTaxInfos[taxCnt].mIsActive)
											{
												mChargeTransactions[toCnt].Tax1ID = tempTaxInfos[taxCnt].mTaxID;
												mChargeTransactions[toCnt].Tax1 = BrameviaTransaction.calcTax(mChargeTransactions[toCnt].Amount, 
													tempTaxInfos[taxCnt], mChargeTransactions[toCnt].ProductID, 
													mRes.DateArrival, mRes.DateDeparture, mChargeTransactions[toCnt].DateEffective);
											}
										break;

										case 1:
											if (tempTaxInfos[taxCnt].mIsActive)
											{
												mChargeTransactions[toCnt].Tax2ID = tempTaxInfos[taxCnt].mTaxID;
												mChargeTransactions[toCnt].Tax2 = BrameviaTransaction.calcTax(mChargeTransactions[toCnt].Amount, 
													tempTaxInfos[taxCnt], mChargeTransactions[toCnt].ProductID, mRes.DateArrival, mRes.DateDeparture, mChargeTransactions[toCnt].DateEffective);
											}
										break;

										case 2:
											if (tempTaxInfos[taxCnt].mIsActive)
											{
												mChargeTransactions[toCnt].Tax3ID = tempTaxInfos[taxCnt].mTaxID;
												mChargeTransactions[toCnt].Tax3 = BrameviaTransaction.calcTax(mChargeTransactions[toCnt].Amount, 
													tempTaxInfos[taxCnt], mChargeTransactions[toCnt].ProductID, mRes.DateArrival, mRes.DateDeparture, mChargeTransactions[toCnt].DateEffective);
											}
										break;

										case 3:
											if (tempTaxInfos[taxCnt].mIsActive)
											{
												mChargeTransactions[toCnt].Tax4ID = tempTaxInfos[taxCnt].mTaxID;
												mChargeTransactions[toCnt].Tax4 = BrameviaTransaction.calcTax(mChargeTransactions[toCnt].Amount, 
													tempTaxInfos[taxCnt], mChargeTransactions[toCnt].ProductID, mRes.DateArrival, mRes.DateDeparture, mChargeTransactions[toCnt].DateEffective);
											}
										break;

										case 4:
											if (tempTaxInfos[taxCnt].mIsActive)
											{
												mChargeTransactions[toCnt].Tax5ID = tempTaxInfos[taxCnt].mTaxID;
												mChargeTransactions[toCnt].Tax5 = BrameviaTransaction.calcTax(mChargeTransactions[toCnt].Amount, 
													tempTaxInfos[taxCnt], mChargeTransactions[toCnt].ProductID, mRes.DateArrival, mRes.DateDeparture, mChargeTransactions[toCnt].DateEffective);
											}
										break;
									}
								}
							}

							// add the other vars to the tran
							mChargeTransactions[toCnt].AccountID = pAccountID;
							// These are set on every kept line, overriding any values from
							// pricing.
							mChargeTransactions[toCnt].ConfResID = mRes.ConfResID;
							mChargeTransactions[toCnt].ReservationID = mRes.ReservationID;


							// finally add it to the real array
							BrameviaTransaction.addTranToTranArray(mChargeTransactions[toCnt], ref mTrans);
						}
					}
				}
			}
		}


		// method to get the per person price from DB
		public void getPerPersonPrice(int rateNameID, int productID, DateTime effectiveDate, int pAdults, short pChild1, short pChild2, short pChild3)
		{
			getPrice(rateNameID, productID, effectiveDate, pAdults, pChild1, pChild2, pChild3, 0, false);
		}


		// method to get the per person price from DB
		public void getPerPersonPrice(int rateNameID, int productID, DateTime effectiveDate, int pAdults, short pChild1, short pChild2, short pChild3, bool pSummarize)
		{
			getPrice(rateNameID, productID, effectiveDate, pAdults, pChild1, pChild2, pChild3, 0, pSummarize);
		}


		// method to get the sliding price from DB
		public void getSlidingPrice(int rateNameID, int productID, DateTime effectiveDate, int pAdults, short pChild1, short pChild2, short pChild3, int counter)
		{
			// counter matters only for once-only package extras.
			getPrice(rateNameID, productID, effectiveDate, pAdults, pChild1, pChild2, pChild3, counter, false);
		}


		// method to get the per unit price from DB
		public void getPerUnitPrice(int rateNameID, int productID, DateTime effectiveDate)
		{
			// Guest counts are fixed at one adult and no children. getPrice still branches on each
			// rate row's own type.
			getPrice(rateNameID, productID, effectiveDate, 1, 0, 0, 0, 0, false);
		}


		// method to get the per unit price from DB
		public void getPerUnitPrice(int rateNameID, int productID, DateTime effectiveDate, bool pSummarize)
		{
			getPrice(rateNameID, productID, effectiveDate, 1, 0, 0, 0, 0, pSummarize);
		}


		// method to get the per person price from DB
		private void getPrice(int rateNameID, int productID, DateTime effectiveDate, int pAdults, short pChild1, short pChild2, short pChild3, int counter, bool pSummarize)
		{
			// The list is reset on every call, so each early return leaves it empty or partly
			// filled.
			mChargeTransactions = null;
			if (productID > 0) {

				// set the rates for this month
				if (mMonthRates == null || mRateNameID != rateNameID) 
				{
					// The rate table is reloaded when it is missing, was loaded for another rate
					// name, has no rows, or its first row's month or year differs from effectiveDate.
					mMonthRates = new BrameviaMonthRates(effectiveDate.Month, effectiveDate.Year, rateNameID);
				}	else if (mMonthRates.mRateVals == null || mMonthRates.mRateVals.Length == 0) {
					mMonthRates = new BrameviaMonthRates(effectiveDate.Month, effectiveDate.Year, rateNameID);
				}	else {
					// Only the first row is compared. Rows for other months are filtered out again
					// below.
					if (mMonthRates.mRateVals[0].mMonth != effectiveDate.Month || mMonthRates.mRateVals[0].mYear != effectiveDate.Year) {
						mMonthRates = new BrameviaMonthRates(effectiveDate.Month, effectiveDate.Year, rateNameID);
					}
				}

				// some quick checks
				if (mMonthRates == null)
					return;
				// With no rates for the month, nothing is charged.
				if (mMonthRates.mRateVals == null)
					return;
				if (!(mMonthRates.mRateVals.Length > 0))
					return;


				decimal tmpAmount;
				decimal tmpAmount1;
				decimal tmpAmount2;
				decimal tmpAmount3;

				// get all the levies for this pricePointRelation
				// and post them to the transactions
				if (mLevies == null || mRateNameID <= 0 || mRateNameID != rateNameID)
					mLevies = BrameviaLevies.getLevies(rateNameID);
				mRateNameID = rateNameID;


				// go through each of the rateVals
				for (int cnt=0; cnt<mMonthRates.mRateVals.Length; cnt++)
				{
		
					// Only rows for the effective month and year are used.
					if (	mMonthRates.mRateVals[cnt].mMonth == effectiveDate.Month && 
						mMonthRates.mRateVals[cnt].mYear == effectiveDate.Year
						) 
					{
						// packages are not the same as rateNames...they are like accommodoations, all the rate types differ
						if (BrameviaRateNames.isPackage(rateNameID))
						{
							// something is odd here...but basically we run through the inventories and take direct prices...but we need to bypass the baseproduct check because the is no baseproduct in packages

							// first for additional overhead charges
							if (cnt == 0)
							{
								// now run through the different rate types and calc the amounts
								for (int secondCnt=0; secondCnt<mMonthRates.mRateVals.Length; secondCnt++)
								{
									if ((BrameviaProducts.isAccommodation(productID) || BrameviaProducts.isConference(productID)) && 
										mMonthRates.mRateVals[secondCnt].mProductTypeID > 0 &&
										BrameviaProducts.getProductTypeID(productID) == mMonthRates.mRateVals[secondCnt].mProductTypeID)
									{
										getRateAmount(pAdults, effectiveDate, mMonthRates.mRateVals[secondCnt], out tmpAmount, out tmpAmount1, out tmpAmount2, out tmpAmount3);

										// make sure we actually have something here, since we need to return the empties so we can cont. to product charging
										if (tmpAmount + tmpAmount1 + tmpAmount2 + tmpAmount3 >= 0)
										{
											if (mMonthRates.mRateVals[secondCnt].mRateType == RateTypeConsts.PER_UNIT)
											{
												// add to tran
												addTran(true, tmpAmount, 1, productID, rateNameID, effectiveDate);
											} else {
												// Each guest band gets its own line at its own
												// price, with the band's count as the quantity.
												if (pAdults > 0)
													addTran(true, tmpAmount, (short)pAdults, productID, rateNameID, effectiveDate);
												if (pChild1 > 0)
													addTran(true, tmpAmount1, pChild1, productID, rateNameID, effectiveDate);
												if (pChild2 > 0)
													addTran(true, tmpAmount2, pChild2, productID, rateNameID, effectiveDate);
												if (pChild3 > 0)
													addTran(true, tmpAmount3, pChild3, productID, rateNameID, effectiveDate);
											}
										}

										break;
									}
								}
							}

							// now charge all the extras associated with the rate
							if (mMonthRates.mRateVals[cnt].mProductID > 0)
							{
								// check the quantity
								if (mMonthRates.mRateVals[cnt].mQuantity[effectiveDate.Day-1] == 0)
								{
									// if zero, then the quantity is set by the adults, children, etc.

									productID = mMonthRates.mRateVals[cnt].mProductID;

									// get all the rates
									getRateAmount(pAdults, effectiveDate, mMonthRates.mRateVals[cnt], out tmpAmount, out tmpAmount1, out tmpAmount2, out tmpAmount3);

									// make sure we actually have something here, since we need to return the empties so we can cont. to product charging
									if (tmpAmount + tmpAmount1 + tmpAmount2 + tmpAmount3 >= 0)
									{
										if (mMonthRates.mRateVals[cnt].mRateType == RateTypeConsts.PER_UNIT)
										{
											// add to tran
											addTran(false, tmpAmount, 1, productID, rateNameID, effectiveDate);
										} else {
											if (pAdults > 0)
												addTran(false, tmpAmount, (short)pAdults, productID, rateNameID, effectiveDate);
											if (pChild1 > 0)
												addTran(false, tmpAmount1, pChild1, productID, rateNameID, effectiveDate);
											if (pChild2 > 0)
												addTran(false, tmpAmount2, pChild2, productID, rateNameID, effectiveDate);
											if (pChild3 > 0)
												addTran(false, tmpAmount3, pChild3, productID, rateNameID, effectiveDate);
										}
									}
								} else {
									// then we only get this tran once, so we add the quantity

									if (counter < 1)
									{
										productID = mMonthRates.mRateVals[cnt].mProductID;

										// get all the rates
										getRateAmount(pAdults, effectiveDate, mMonthRates.mRateVals[cnt], out tmpAmount, out tmpAmount1, out tmpAmount2, out tmpAmount3);

										// make sure we actually have something here, since we need to return the empties so we can cont. to product charging
										if (tmpAmount + tmpAmount1 + tmpAmount2 + tmpAmount3 >= 0)
										{
											if (mMonthRates.mRateVals[cnt].mRateType == RateTypeConsts.PER_UNIT)
											{
												// add to tran
												addTran(false, tmpAmount, (short)mMonthRates.mRateVals[cnt].mQuantity[effectiveDate.Day-1], productID, rateNameID, effectiveDate);
											} else {
												if (pAdults > 0)
													addTran(false, tmpAmount, (short)(pAdults * mMonthRates.mRateVals[cnt].mQuantity[effectiveDate.Day-1]), productID, rateNameID, effectiveDate);
												if (pChild1 > 0)
													addTran(false, tmpAmount1, (short)(pChild1 * mMonthRates.mRateVals[cnt].mQuantity[effectiveDate.Day-1]), productID, rateNameID, effectiveDate);
												if (pChild2 > 0)
													addTran(false, tmpAmount2, (short)(pChild2 * mMonthRates.mRateVals[cnt].mQuantity[effectiveDate.Day-1]), productID, rateNameID, effectiveDate);
												if (pChild3 > 0)
													addTran(false, tmpAmount3, (short)(pChild3 * mMonthRates.mRateVals[cnt].mQuantity[effectiveDate.Day-1]), productID, rateNameID, effectiveDate);
											}
										}
 									}
								}
							}

						}
						else 
						{

							/***************************************************************
							 * Accoms and conferences always look at product and not at other products
							 * We look at product and not baseproducts for non-accom products (i.e. the guest last year charged...the current price we try find...if the price is not found we move on)
							 * If we are not charging to accom then it must be a base item...that when chargeMaster off it must check the "children of the base product" to see if the actual product has a special and if not kick in the base price...call the method as BasedRate
							 ***************************************************************/

							if ((BrameviaProducts.isAccommodation(productID) || BrameviaProducts.isConference(productID)) && 
								mMonthRates.mRateVals[cnt].mProductTypeID > 0)
							{
								// Only the first row whose product type matches is charged,
								// because the return below ends the call.
								if (mMonthRates.mRateVals[cnt].mProductTypeID == BrameviaProducts.getProductTypeID(productID))
								{
									// get all the rates
									getRateAmount(pAdults, effectiveDate, mMonthRates.mRateVals[cnt], out tmpAmount, out tmpAmount1, out tmpAmount2, out tmpAmount3);

									// make sure we actually have something here, since we need to return the empties so we can cont. to product charging
									if (tmpAmount + tmpAmount1 + tmpAmount2 + tmpAmount3 >= 0)
									{
										if (mMonthRates.mRateVals[cnt].mRateType == RateTypeConsts.PER_UNIT)
										{
											// add to tran
											addTran(true, tmpAmount, 1, productID, rateNameID, effectiveDate);
										} else {
											if (pAdults > 0)
												addTran(true, tmpAmount, (short)pAdults, productID, rateNameID, effectiveDate);
											if (pChild1 > 0)
												addTran(true, tmpAmount1, pChild1, productID, rateNameID, effectiveDate);
											if (pChild2 > 0)
												addTran(true, tmpAmount2, pChild2, productID, rateNameID, effectiveDate);
											if (pChild3 > 0)
												addTran(true, tmpAmount3, pChild3, productID, rateNameID, effectiveDate);
										}
									}

									return;
								}
							} else if (!BrameviaProducts.isAccommodation(productID) && !BrameviaProducts.isConference(productID) && mMonthRates.mRateVals[cnt].mProductID > 0) {
								// Other products match on product ID, and again only the first
								// matching row is charged.
								if (mMonthRates.mRateVals[cnt].mProductID == productID)
								{
									// get all the rates
									getRateAmount(pAdults, effectiveDate, mMonthRates.mRateVals[cnt], out tmpAmount, out tmpAmount1, out tmpAmount2, out tmpAmount3);

									// make sure we actually have something here, since we need to return the empties so we can cont. to product charging
									if (tmpAmount + tmpAmount1 + tmpAmount2 + tmpAmount3 >= 0)
									{
										if (mMonthRates.mRateVals[cnt].mRateType == RateTypeConsts.PER_UNIT)
										{
											// add to tran
											addTran(false, tmpAmount, 1, productID, rateNameID, effectiveDate);
										} else {
											if (pAdults > 0)
												addTran(false, tmpAmount, (short)pAdults, productID, rateNameID, effectiveDate);
											if (pChild1 > 0)
												addTran(false, tmpAmount1, pChild1, productID, rateNameID, effectiveDate);
											if (pChild2 > 0)
												addTran(false, tmpAmount2, pChild2, productID, rateNameID, effectiveDate);
											if (pChild3 > 0)
												addTran(false, tmpAmount3, pChild3, productID, rateNameID, effectiveDate);
										}
									}

									return;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Each rate array is indexed by Day-1, so day 31 reads index 30. Every array needs an
		/// entry for each day of the month.
		/// </summary>
		public static void getRateAmount(int adults, DateTime effectiveDate, BrameviaMonthRates.kRateVals rateInfo, out decimal adult, out decimal child1, out decimal child2, out decimal child3)
		{
			decimal zer0 = 0;
			// All outputs start at zero, which is what an unmatched rate type returns.
			adult = child1 = child2 = child3 = zer0;

			if (rateInfo.mRateType == RateTypeConsts.SLIDING) 
			{
				// Adults 1 to 8 each have their own column. Zero or fewer adults leave the adult
				// price at zero.
				switch (adults)
				{
					case 1:
						adult = rateInfo.mAdult1[effectiveDate.Day-1];
						break;
					case 2:
						adult = rateInfo.mAdult2[effectiveDate.Day-1];
						break;
					case 3:
						adult = rateInfo.mAdult3[effectiveDate.Day-1];
						break;
					case 4:
						adult = rateInfo.mAdult4[effectiveDate.Day-1];
						break;
					case 5:
						adult = rateInfo.mAdult5[effectiveDate.Day-1];
						break;
					case 6:
						adult = rateInfo.mAdult6[effectiveDate.Day-1];
						break;
					case 7:
						adult = rateInfo.mAdult7[effectiveDate.Day-1];
						break;
					case 8:
						adult = rateInfo.mAdult8[effectiveDate.Day-1];
						break;
				}

				// Nine or more adults share the mAdult9p column, so 12 adults read the same price
				// as 9.
				if (!(adults < 9)) 
				{
					adult = rateInfo.mAdult9p[effectiveDate.Day-1];
				}

				child1 = rateInfo.mChild1[effectiveDate.Day-1];
				child2 = rateInfo.mChild2[effectiveDate.Day-1];
				child3 = rateInfo.mChild3[effectiveDate.Day-1];
			} 
			else if (rateInfo.mRateType == RateTypeConsts.PER_PERSON) 
			{
				adult = rateInfo.mAdultpp[effectiveDate.Day-1];
				child1 = rateInfo.mChild1pp[effectiveDate.Day-1];
				child2 = rateInfo.mChild2pp[effectiveDate.Day-1];
				child3 = rateInfo.mChild3pp[effectiveDate.Day-1];
			} 
			else if (rateInfo.mRateType == RateTypeConsts.PER_UNIT) 
			{
				// A per-unit price is carried only in the adult slot.
				adult = rateInfo.mUnit[effectiveDate.Day-1];
				child1 = 0;
				child2 = 0;
				child3 = 0;
			}
		}


		/// <summary>
		/// Appends by copying into a new array one longer, keeping the insertion order.
		/// </summary>
		private void addChargeTran(BrameviaTransaction chargeTran)
		{
			BrameviaTransaction[] tmpArr = null;

			// create an array of one if we don't have anything in it
			if (mChargeTransactions == null) 
			{
				mChargeTransactions = new BrameviaTransaction[1];
				mChargeTransactions[0] = chargeTran;
			}	else { 
				if (mChargeTransactions.Length > 0) 
				{
					
					tmpArr = new BrameviaTransaction[mChargeTransactions.Length + 1];

					// add the existing items
					for (int cnt=0; cnt<mChargeTransactions.Length; cnt++) 
					{
						tmpArr[cnt] = mChargeTransactions[cnt];
					}

					// add the new item to the end
					tmpArr[mChargeTransactions.Length] = chargeTran;
				}
			}

			// replace the one we already have
			if (tmpArr != null) {
				mChargeTransactions = tmpArr;
			}
		}


		// method to get the levies, etc.
		public BrameviaTransaction levyTran(ref decimal amount, short qty, int productID, DateTime effectiveDate, BrameviaLevies.RateLevyInfo levyInfo)
		{
			// set vars
			decimal tmpAmount = 0;

			// A blank transaction is returned when the levy does not apply or the amount is
			// negative.
			BrameviaTransaction tLevyTran = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);

			// we only charge the levy if we have an amount
			if (amount >= 0)
			{
				// check if we must only charge it to accoms and we do not have an accom
				if (	levyInfo.mLevyInfo.mAccomOnly && 
					!BrameviaProducts.isAccommodation(productID) && 
					!BrameviaProducts.isConference(productID)
					)
					return tLevyTran;

				// work out the levy total
				switch (levyInfo.mLevyInfo.mAmountType)
				{
					case BrameviaLevies.LevyAmountTypes.Percentage:
						decimal tmPerCent = (decimal)levyInfo.mLevyInfo.mAmount;

						// When the levy is included in the price, the levy comes out of the unit
						// amount. For example, amount 110, qty 2 and 10% give a levy of 22, and
						// amount becomes 110 - 22/2 = 99. A qty of zero here throws
						// DivideByZeroException.
						if (!levyInfo.mIncludedInPrice)
						{
							// charge normally
							tmpAmount = amount * qty * tmPerCent / 100;
						}	else {
							// charge as a sub-cat
							// Here's the info: the levy is included in the amount.
							// Therefore we now first calc how much we must charge
							tmpAmount = amount * qty * tmPerCent / 100;
							// once we have that we subtract it from the amount to work out what the change is
							amount = amount - ((Convert.ToDecimal(tmpAmount)) / qty);
						}
						break;
					case BrameviaLevies.LevyAmountTypes.perUnit:
						// A per-unit levy is a flat amount, not scaled by qty or amount. Any other
						// amount type leaves it at 0.
						tmpAmount = (decimal)levyInfo.mLevyInfo.mAmount;
						break;
				}

				// get the taxes...haha...not using "working out" the taxes again
				mTax = levyInfo.mTaxes;

				// work out the taxes
				int tTax1ID = -1;
				int tTax2ID = -1;
				int tTax3ID = -1;
				int tTax4ID = -1;
				int tTax5ID = -1;
				decimal tTax1Amount = 0;
				decimal tTax2Amount = 0;
				decimal tTax3Amount = 0;
				decimal tTax4Amount = 0;
				decimal tTax5Amount = 0;

				if (mTax != null)
				{
					// Levy taxes are dated by the current clock, not by effectiveDate.
					for (int taxCnt=0; taxCnt<mTax.Length; taxCnt++)
					{
						switch (taxCnt)
						{
							case 0:
								if (mTax[taxCnt].mIsActive)
								{
									tTax1ID = mTax[taxCnt].mTaxID;
									tTax1Amount = BrameviaTransaction.calcTax(tmpAmount, 
										mTax[taxCnt], DateTime.Now);
								}
							break;

							case 1:
								if (mTax[taxCnt].mIsActive)
								{
									tTax2ID = mTax[taxCnt].mTaxID;
									tTax2Amount = BrameviaTransaction.calcTax(tmpAmount, 
										mTax[taxCnt], DateTime.Now);
								}
							break;

							case 2:
								if (mTax[taxCnt].mIsActive)
								{
									tTax3ID = mTax[taxCnt].mTaxID;
									tTax3Amount = BrameviaTransaction.calcTax(tmpAmount, 
										mTax[taxCnt], DateTime.Now);
								}
							break;

							case 3:
								if (mTax[taxCnt].mIsActive)
								{
									tTax4ID = mTax[taxCnt].mTaxID;
									tTax4Amount = BrameviaTransaction.calcTax(tmpAmount, 
										mTax[taxCnt], DateTime.Now);
								}
							break;

							case 4:
								if (mTax[taxCnt].mIsActive)
								{
									tTax5ID = mTax[taxCnt].mTaxID;
									tTax5Amount = BrameviaTransaction.calcTax(tmpAmount, 
										mTax[taxCnt], DateTime.Now);
								}
							break;
						}
					}
				}

				if (tmpAmount >= 0) 
				{
					tLevyTran.ProductID = -1;
					tLevyTran.Amount = tmpAmount;
					tLevyTran.DateEffective = effectiveDate;
					tLevyTran.LevyID = levyInfo.mLevyInfo.mLevyID;
					tLevyTran.Comments = levyInfo.mLevyInfo.mDescription;
					tLevyTran.Tax1 = tTax1Amount;
					tLevyTran.Tax2 = tTax2Amount;
					tLevyTran.Tax3 = tTax3Amount;
					tLevyTran.Tax4 = tTax4Amount;
					tLevyTran.Tax5 = tTax5Amount;
					tLevyTran.Tax1ID = tTax1ID;
					tLevyTran.Tax2ID = tTax2ID;
					tLevyTran.Tax3ID = tTax3ID;
					tLevyTran.Tax4ID = tTax4ID;
					tLevyTran.Tax5ID = tTax5ID;
				}

			}
			return tLevyTran;
		}


		// add the tran to the mLevies
		private void addTran(bool isAccom, decimal tmpAmount, short qty, int productID, int rateNameID, DateTime effectiveDate)
		{
			// loop through the different taxes and charges
			// taxes for the product

			// set vars
			int tTax1ID = -1;
			int tTax2ID = -1;
			int tTax3ID = -1;
			int tTax4ID = -1;
			int tTax5ID = -1;
			decimal tTax1Amount = 0;
			decimal tTax2Amount = 0;
			decimal tTax3Amount = 0;
			decimal tTax4Amount = 0;
			decimal tTax5Amount = 0;

			// there is no need for rateValueInfo, since we use ProductID and productbase we will be able to look in the actual inventory
			// the really similar stuff is with Restaurant Packages or Adhoc's from Reservation (that's a while back rather, so...it is all fine now.... so package will always have rateNameID, but the accommodations may not since some are adhoc
			// get all the levies for this pricePointRelation
			// and post them to the transactions
			if (mLevies != null)
			{
				// Levies run before the product tax on purpose. A percentage levy that is included
				// in the price lowers tmpAmount through the ref parameter, so the product line's
				// Amount and taxes use the net price. Each levy line is appended ahead of its
				// product line.
				if (mLevies.Length > 0)
				{
					for (int toCnt=0; toCnt<mLevies.Length; toCnt++)
					{
						BrameviaTransaction tmpTran;

						// if it is a accom tran, then we want to add
						// only the levies that are allowed to be added
						// if it is not an accom, just add everything not
						// flagged accomOnly
						if (isAccom)
						{
							// Accommodation lines take every active levy, including
							// accommodation-only ones. Other lines skip levies flagged
							// accommodation-only.
							if (mLevies[toCnt].mLevyInfo.mIsActive) 
							{
								tmpTran = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
								tmpTran = levyTran(ref tmpAmount, qty, productID, effectiveDate, mLevies[toCnt]);
								if (BrameviaRateNames.isPackage(rateNameID)) {
									tmpTran.PackageID = rateNameID;
								}
								addChargeTran(tmpTran);
							}
						}
						else 
						{
							if (!mLevies[toCnt].mLevyInfo.mAccomOnly)
							{
								if (mLevies[toCnt].mLevyInfo.mIsActive) 
								{
									tmpTran = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
									tmpTran = levyTran(ref tmpAmount, qty, productID, effectiveDate, mLevies[toCnt]);
									if (BrameviaRateNames.isPackage(rateNameID)) {
										tmpTran.PackageID = rateNameID;
									}
									addChargeTran(tmpTran);
								}
							}
						}
					}
				}
			}


			// get all the taxes
			mTax = BrameviaTaxes.getTaxInfos(BrameviaProducts.getProductTypeID(productID));

			// work out the taxes
			if (mTax != null)
			{
				for (int taxCnt=0; taxCnt<mTax.Length; taxCnt++)
				{
					switch (taxCnt)
					{
						case 0:
							if (mTax[taxCnt].mIsActive) 
							{
								tTax1ID = mTax[taxCnt].mTaxID;
								// Tax is worked on the unit amount. Saving multiplies it by
								// Quantity later.
								tTax1Amount = BrameviaTransaction.calcTax(tmpAmount, 
									mTax[taxCnt], productID, effectiveDate);
							}
							break;

						case 1:
							if (mTax[taxCnt].mIsActive) 
							{
								tTax2ID = mTax[taxCnt].mTaxID;
								tTax2Amount = BrameviaTransaction.calcTax(tmpAmount, 
									mTax[taxCnt], productID, effectiveDate);
							}
							break;

						case 2:
							if (mTax[taxCnt].mIsActive) 
							{
								tTax3ID = mTax[taxCnt].mTaxID;
								tTax3Amount = BrameviaTransaction.calcTax(tmpAmount, 
									mTax[taxCnt], productID, effectiveDate);
							}
							break;

						case 3:
							if (mTax[taxCnt].mIsActive) 
							{
								tTax4ID = mTax[taxCnt].mTaxID;
								tTax4Amount = BrameviaTransaction.calcTax(tmpAmount, 
									mTax[taxCnt], productID, effectiveDate);
							}
							break;

						case 4:
							if (mTax[taxCnt].mIsActive) 
							{
								tTax5ID = mTax[taxCnt].mTaxID;
								tTax5Amount = BrameviaTransaction.calcTax(tmpAmount, 
									mTax[taxCnt], productID, effectiveDate);
							}
							break;
					}
				}
			}

			// now add the tran
			if (productID > 0)
			{
				// The product line is added only for a positive product ID. Levy lines above are
				// added either way.
				BrameviaTransaction tProdTran = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
					
				tProdTran.ProductID = productID;
				tProdTran.Comments = BrameviaProducts.getProductDescription(productID);
				tProdTran.DateEffective = effectiveDate;
				tProdTran.Amount = tmpAmount;
				tProdTran.Quantity = qty;
				tProdTran.Tax1 = tTax1Amount;
				tProdTran.Tax2 = tTax2Amount;
				tProdTran.Tax3 = tTax3Amount;
				tProdTran.Tax4 = tTax4Amount;
				tProdTran.Tax5 = tTax5Amount;
				tProdTran.Tax1ID = tTax1ID;
				tProdTran.Tax2ID = tTax2ID;
				tProdTran.Tax3ID = tTax3ID;
				tProdTran.Tax4ID = tTax4ID;
				tProdTran.Tax5ID = tTax5ID;
				tProdTran.LevyID = -1;

				// add the pkg fee
				if (BrameviaRateNames.isPackage(rateNameID)) {
					// Lines priced under a package carry the package's rate name ID.
					tProdTran.PackageID = rateNameID;
				}

				addChargeTran(tProdTran);
			}
		}


		// method to get reservation amount
		public decimal getReservationAmount(BrameviaReservation pRes)
		{
			int cCount = 0;
			decimal total = 0;

			// first generate the trans
			BrameviaTransaction tmpTran = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);

			mTrans = null;
			mRes = pRes;
			if (mRes == null)
				return total;
			DateTime[] tmpDs = BrameviaReservation.getDates(mRes);
			if (tmpDs == null)
				return total;

			for (int dsCnt=0; dsCnt<tmpDs.Length; dsCnt++)
			{
				// This uses the rate name from getRealTimeRateNameID(OtherAccID), not the
				// reservation's RateNameID. With autoBill true, every date goes through sliding
				// pricing and is counted even if it was already charged.
				genTrans(mRes.ProductID, SdlAccount.getRealTimeRateNameID(mRes.OtherAccID), 
					tmpDs[dsCnt], true, cCount, mRes.AgentID);

				cCount++;
			}

			if (mTrans != null)
			{
				for (int tCnt=0; tCnt<mTrans.Length; tCnt++)
				{
					// The total is Amount times Quantity and leaves out taxes. For example, two
					// nights of 100 for 2 adults give 400.
					total = total + (mTrans[tCnt].Amount * mTrans[tCnt].Quantity);
				}
			}

			return total;
		}
	}
}
