/*
 * Keeps the invoice layout's list of products and product types that stay itemised, reading and
 * changing it only through the shared GarletorCache.InvoiceLayout object.
 * RefreshInvoiceSetupDoNotSummarise turns the cached layout entries into display rows, each tagged
 * as a product or a product type. AddProdOrCatInvoiceSetupDoNotSummarise offers active items of
 * one venue as candidates, and DoNotSummariseAddSave adds the chosen ID with the same product flag
 * and saves. RemoveDoNotSummariseInvoice works on a row list built by the refresh method, since it
 * relies on the Type text and Tag written there.
 */
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Data.Common;
using SBase;

namespace BelraBex
{
    [DataContract]
    public class InvoiceLayout
    {
        private List<BrameviaTransactionLayout.sTransDispInfo> mTransactions;
        private Structs.groupDetails[] mGroupDetails;
        private BrameviaReservation mRes;

        /// <summary>
        /// Builds the display list of products and product types kept itemised on invoices; an
        /// entry with a product set is listed as a product even if it also has a type.
        /// </summary>
        public static List<InvoiceSetupDoNotSummarizeModel> RefreshInvoiceSetupDoNotSummarise()
        {
            List<InvoiceSetupDoNotSummarizeModel> DoNotSummariseList = new List<InvoiceSetupDoNotSummarizeModel>();
            // A null layout list gives an empty result, never null, so callers can bind or loop
            // over it directly.
            if (GarletorCache.InvoiceLayout.InvoiceLayouts != null)
            {
                foreach (BrameviaInvoiceLayout.InvoiceLayoutInfo invLayout in GarletorCache.InvoiceLayout.InvoiceLayouts)
                {
                    // Entries with neither a product ID nor a type ID above zero are skipped and
                    // produce no row.
                    if (invLayout.mProductID > 0)
                    {
                        InvoiceSetupDoNotSummarizeModel donotsummarize = new InvoiceSetupDoNotSummarizeModel();
                        donotsummarize.Name = BrameviaProducts.GetProductName(invLayout.mProductID);
                        donotsummarize.Description = BrameviaProducts.GetProductDescription(invLayout.mProductID);
                        // RemoveDoNotSummariseInvoice compares against this exact text; any other
                        // Type value is removed as a product type.
                        donotsummarize.Type = "product";
                        // Tag holds a product ID or a type ID depending on Type, so the two kinds
                        // share one number space in the list.
                        donotsummarize.Tag = invLayout.mProductID;
                        DoNotSummariseList.Add(donotsummarize);
                    }
                    else if (invLayout.mProductTypeID > 0)
                    {
                        InvoiceSetupDoNotSummarizeModel donotsummarize = new InvoiceSetupDoNotSummarizeModel();
                        donotsummarize.Name = BrameviaProductTypes.getName(invLayout.mProductTypeID);
                        donotsummarize.Description = BrameviaProductTypes.getDescription(invLayout.mProductTypeID);
                        donotsummarize.Type = "productType";
                        donotsummarize.Tag = invLayout.mProductTypeID;
                        DoNotSummariseList.Add(donotsummarize);
                    }
                }
            }
            return DoNotSummariseList;
        }

        public struct InvoiceSetupDoNotSummarizeModel
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public string Type { get; set; }
            public int Tag { get; set; }
        }

        /// <summary>
        /// Lists active items of the given venue with an ID no lower than the Cancellation core
        /// product; accommodation and conference products are excluded only in the product branch.
        /// </summary>
        public static List<AddDoNotSummariseProdOrCat> AddProdOrCatInvoiceSetupDoNotSummarise(bool pProduct, int pActiveVenueID)
        {
            try
            {
                List<AddDoNotSummariseProdOrCat> list = new List<AddDoNotSummariseProdOrCat>();
                if (pProduct)
                {
                    foreach (BrameviaProduct product in GarletorCache.Products)
                    {
                        // Only products whose ID is at least the integer value of the Cancellation
                        // core product are offered, and products the cache reports as
                        // accommodation or conference are also left out.
                        if (product.VenueID == pActiveVenueID
                            && product.IsActive
                            && product.ProductID >= (int)Enums.CoreProduct.Cancellation
                            && !GarletorCache.IsAccommodation(product.ProductID)
                            && !GarletorCache.IsConference(product.ProductID)) //do not do this for Accoms and Confs
                        {
                            AddDoNotSummariseProdOrCat item = new AddDoNotSummariseProdOrCat();
                            item.ID = product.ProductID;
                            item.Name = product.Name;
                            item.Description = product.Description;
                            list.Add(item);
                        }
                    }
                }
                else
                {
                    foreach (BrameviaProductType productType in GarletorCache.ProductTypes)
                    {
                        // Product types face no accommodation or conference check, only the venue,
                        // active and ID threshold tests.
                        if (productType.VenueID == pActiveVenueID
                            && productType.IsActive
                            && productType.ProductTypeID >= (int)Enums.CoreProduct.Cancellation)
                        {
                            AddDoNotSummariseProdOrCat item = new AddDoNotSummariseProdOrCat();

                            item.ID = productType.ProductTypeID;
                            item.Name = productType.Name;
                            item.Description = productType.Description;
                            list.Add(item);
                        }
                    }
                }
                // An empty list is returned when no cached item matches the venue and filters.
                return list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// ID holds a product ID or a type ID depending on the pProduct flag of the listing call;
        /// pass the same flag to DoNotSummariseAddSave.
        /// </summary>
        public struct AddDoNotSummariseProdOrCat
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public int ID { get; set; }
        }

        /// <summary>
        /// Saves the layout only when the add succeeded, so a rejected add leaves the stored layout
        /// untouched.
        /// </summary>
        public static bool DoNotSummariseAddSave(bool pProduct, int pID)
        {
            // Stays false when the add is rejected; exceptions from the add or the save are thrown
            // on to the caller.
            bool pResult = false;
            try
            {
                if (pProduct)
                {
                    // The add's return value alone decides whether the layout is saved.
                    pResult = GarletorCache.InvoiceLayout.AddNewProductID(pID);

                    if (pResult)
                    {
                        // The layout list is assigned back to itself before saving, the same as on
                        // every other save path here.
                        GarletorCache.InvoiceLayout.InvoiceLayouts = GarletorCache.InvoiceLayout.InvoiceLayouts;
                        GarletorCache.InvoiceLayout.Save();
                    }
                }
                else
                {
                    pResult = GarletorCache.InvoiceLayout.AddNewProductTypeID(pID);

                    if (pResult)
                    {
                        GarletorCache.InvoiceLayout.InvoiceLayouts = GarletorCache.InvoiceLayout.InvoiceLayouts;
                        GarletorCache.InvoiceLayout.Save();
                    }
                }

                return pResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Removes every list entry whose Tag equals pID, so a product and a type with the same ID
        /// are both removed; the result reflects only the last match, and pType is not used.
        /// </summary>
        public static bool RemoveDoNotSummariseInvoice(int pID, string pType, List<InvoiceSetupDoNotSummarizeModel> pList)
        {
            // Stays false when pList is empty or no Tag equals pID, and then nothing is saved.
            bool pResult = false;
            try
            {
                // The loop does not stop at the first match. For rows {product, Tag 5} and
                // {productType, Tag 5} with pID 5, it calls RemoveProductID(5) and then
                // RemoveProductTypeID(5), and pResult takes the second call's return value.
                for (int i = 0; i < pList.Count; i++)
                {
                    if (pID == pList[i].Tag)
                    {
                        // The row's own Type picks the removal call, so both kinds can be removed
                        // in one pass.
                        if (pList[i].Type == "product")
                        {
                            pResult = GarletorCache.InvoiceLayout.RemoveProductID(pList[i].Tag);
                        }
                        else
                        {
                            pResult = GarletorCache.InvoiceLayout.RemoveProductTypeID(pList[i].Tag);
                        }
                    }
                }

                // The save runs once, after all removals. If the last matching removal returns
                // false, this call does not save, even when an earlier removal returned true.
                if (pResult)
                {
                    GarletorCache.InvoiceLayout.InvoiceLayouts = GarletorCache.InvoiceLayout.InvoiceLayouts;
                    GarletorCache.InvoiceLayout.Save();
                }

                return pResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
