/*
 * Builds and handles the grid of category, subcategory and product buttons on the point-of-sale
 * form. loadCategories collects the active categories that have something to sell and gives them
 * to addButtons. addButtons clears the target panel, pads the list with disabled filler buttons so
 * rows come out full, places the buttons in rows 80 pixels high and wires each real button to
 * button_Click. button_Click picks its branch from the name prefix that addButtons gave the
 * button: a category loads subcategories and category-level products, a subcategory loads its
 * products, and a product is charged. Each button's Tag holds a ButtonInfo, which carries the
 * category, subcategory and storage-area ids down that chain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using Elegant.Ui;


namespace MiraLor
{
    public partial class MiraLorForm : Form
    {
        #region Methods

        #region Back end Methodes        

        #region Form Load

        #region buttons
        /// <summary>
        /// Creates one PosButton for each list entry, then toAdd disabled fillers. Placement is
        /// driven by tabIndex, the 1-based slot in the current row: x moves right by one button
        /// width per slot, and once tabIndex reaches widthLimit the next button starts a row 80
        /// pixels lower. An empty list leaves toAdd at 0 because every padding threshold needs a
        /// positive count, so the panel is only cleared.
        /// </summary>
        private void addButtons(ButtonTypes pButtonType, List<ButtonInfo> pButtonList)
        {
            //need to place member var outside of for loop
            clearButtons(pButtonType);//reset buttons if any

            //separator button
            SeparatorButton.Visible = SdlCache.ActiveTerminal.ShowSeparator;
            // Set only when exactly one category is built. After layout it is clicked so its
            // subcategories and products appear without a tap.
            PosButton buttonToCharge = null;
            // tabIndex is the 1-based position of the next button in its row. row is that row's y
            // offset in pixels, and extraSpace is the button's x offset.
            int tabIndex = 1;
            int row = 0;
            // Used both as the width of every button in this call and as the x step between
            // neighbouring buttons, so buttons touch edge to edge.
            int addedButtonExtra = 0;
            int extraSpace = 0;

            // The category panel width is reset on every call, whichever button type is being
            // built.
            panelCategories.Width = 550;

            //protoSkins
            int productButtonWidth = SdlCache.ActiveTerminal.Layout == LayoutMode.Full ? 125 : 130;

            // toAdd is the number of filler buttons needed to round the count up to a full layout
            // block. It stays 0 when the count is at or below the type's threshold.
            int tnumber = pButtonList.Count;
            int toAdd = 0;
            //data-driven tab space
            //Category
            if (pButtonType == ButtonTypes.Category)
            {
                buttonMoreCategories.Visible = false;
                buttonMoreSubCategories.Visible = false;
                buttonMoreProducts.Visible = false;
                addedButtonExtra = 130;
                int categoryPadThreshold = JalvaVel.SdlCache.ActiveTerminal.Layout == LayoutMode.Full ? 4 : 8;
                int categoryPadMultiple = JalvaVel.SdlCache.ActiveTerminal.Layout == LayoutMode.Full ? 3 : 7;

                // Example in Full layout with 10 categories: 10 > 4 and 10 % 3 = 1, so toAdd = 2
                // and 12 buttons are laid out. In Compact layout the threshold is 8 and the block
                // is 7.
                if (tnumber > categoryPadThreshold)
                    if (tnumber % categoryPadMultiple > 0) toAdd = categoryPadMultiple - tnumber % categoryPadMultiple;
            }
            //SubCategory
            else if (pButtonType == ButtonTypes.SubCategory)
            {
                buttonMoreSubCategories.Visible = false;
                buttonMoreProducts.Visible = false;
                addedButtonExtra = 130;
                // Example with 9 subcategories: 9 > 8 and 9 % 7 = 2, so toAdd = 5, giving 14
                // slots. That equals two pairs of rows holding 4 and 3.
                if (tnumber > 8)
                    if (tnumber % 7 > 0) toAdd = 7 - tnumber % 7;
            }
            //Product
            else if (pButtonType == ButtonTypes.Product)
            {
                buttonMoreProducts.Visible = false;
                addedButtonExtra = productButtonWidth;

                //separator button
                if (JalvaVel.SdlCache.ActiveTerminal.ShowSeparator)
                {
                    // With the separator shown, Full layout pads to blocks of 21, so 30 products
                    // give 30 % 21 = 9 and toAdd = 12, which is 42 slots. Compact layout uses 17
                    // for both the threshold and the block size.
                    int productPadThreshold = JalvaVel.SdlCache.ActiveTerminal.Layout == LayoutMode.Full ? 22 : 17;
                    int productPadMultiple = JalvaVel.SdlCache.ActiveTerminal.Layout == LayoutMode.Full ? 21 : 17;

                    if (tnumber > productPadThreshold)
                        if (tnumber % productPadMultiple > 0) toAdd = productPadMultiple - tnumber % productPadMultiple;
                }
                else
                {
                    // Without the separator each block holds one more product: 22 in Full layout
                    // and 18 in Compact layout.
                    int productPadThreshold = JalvaVel.SdlCache.ActiveTerminal.Layout == LayoutMode.Full ? 23 : 18;
                    int productPadMultiple = JalvaVel.SdlCache.ActiveTerminal.Layout == LayoutMode.Full ? 22 : 18;

                    if (tnumber > productPadThreshold)
                        if (tnumber % productPadMultiple > 0) toAdd = productPadMultiple - tnumber % productPadMultiple;
                }
            }

            //outside the for loop, for data-driven layouts
            //protoSkins
            buttonMoreCategories.Location = new Point(panelCategories.Left + 390, panelCategories.Top +
                (JalvaVel.SdlCache.ActiveTerminal.Layout == LayoutMode.Full ? 0 : 80));
            // The More buttons for categories and subcategories sit 390 pixels right of their
            // panel's left edge. The category one moves down a row only in Compact layout.
            buttonMoreSubCategories.Location = new Point(panelSubCategories.Left + 390, panelSubCategories.Top + 80);
            // The More-products button takes one product width directly left of the separator
            // button when it is shown, and otherwise directly left of the back button.
            buttonMoreProducts.Location = JalvaVel.SdlCache.ActiveTerminal.ShowSeparator ?
                new Point(SeparatorButton.Left - productButtonWidth, SeparatorButton.Top) :
                new Point(buttonBack.Left - productButtonWidth, buttonBack.Top);


            //createing buttons with names
            int calVal = tnumber + toAdd;
            // index is 1-based and runs over real entries first, then fillers. pButtonList is read
            // at index - 1.
            for (int index = 1; index <= calVal; index++)
            {
                // True for the first tnumber indexes, the ones backed by a list entry. The
                // trailing toAdd indexes become fillers.
                bool IsAvailable = (index <= calVal - toAdd);
                // Names are the type prefix plus index. button_Click dispatches with StartsWith on
                // "Categories", "SubCategories" and "Products", and "SubCategories" does not start
                // with "Categories", so the prefixes do not collide.
                PosButton buttonAdd = new PosButton();

                #region set buttonproperties
                //setting button name for further events if required
                //protoSkins
                if (pButtonType == ButtonTypes.Category)
                    buttonAdd.Name = "CategoriesButton" + index.ToString();
                else if (pButtonType == ButtonTypes.SubCategory)
                    buttonAdd.Name = "SubCategoriesButton" + index.ToString();
                else if (pButtonType == ButtonTypes.Product)
                    buttonAdd.Name = "ProductsButton" + index.ToString();

                //button size and appearance
                //size as per data
                buttonAdd.Width = addedButtonExtra;
                // The height of 80 equals the per-row y step below, so rows stack without gaps or
                // overlap.
                buttonAdd.Height = 80;
                buttonAdd.UseVisualStyleBackColor = false;
                #endregion
                {
                    #region show button here with color and Borders
                    // Only real buttons get a ButtonInfo Tag, text and the click handler. Fillers
                    // have none of these and are disabled further down.
                    if (IsAvailable)
                    {
                        //button font
                        buttonAdd.Font = _Font;
                        
                        //button text and eventhandler and click event
                        buttonAdd.Tag = pButtonList[index - 1];
                        buttonAdd.Text = pButtonList[index - 1].Name;
                        buttonAdd.Click += new EventHandler(button_Click);
                        
                        //button color, border and appearance
                        if (SdlCache.ActiveTerminal.PosTheme == (int)PosThemes.List)
                        {
                            // An empty BackColor on the ButtonInfo means the type's default
                            // colours are used. Otherwise the entry's own colours apply, such as
                            // the white-on-red stock warning set in button_Click. The List theme
                            // draws flat buttons with no border.
                            if (pButtonList[index - 1].BackColor.IsEmpty)
                            {
                                if (pButtonType == ButtonTypes.Category)
                                {
                                    buttonAdd.BackColor = _BackColorCategory;
                                    buttonAdd.ForeColor = _ForeColorCategory;
                                    buttonAdd.FlatStyle = FlatStyle.Flat;
                                    buttonAdd.FlatAppearance.BorderSize = 0;
                                }

                                else if (pButtonType == ButtonTypes.SubCategory)
                                {
                                    buttonAdd.BackColor = _BackColorSubCategory;
                                    buttonAdd.ForeColor = _ForeColorSubCategory;
                                    buttonAdd.FlatStyle = FlatStyle.Flat;
                                    buttonAdd.FlatAppearance.BorderSize = 0;
                                }

                                else if (pButtonType == ButtonTypes.Product)
                                {
                                    buttonAdd.BackColor = _BackColorProduct;
                                    buttonAdd.ForeColor = _ForeColorProduct;
                                    buttonAdd.FlatStyle = FlatStyle.Flat;
                                    buttonAdd.FlatAppearance.BorderSize = 0;
                                }
                            }
                            else
                            {
                                //custom colored
                                buttonAdd.ForeColor = pButtonList[index - 1].ForeColor;
                                buttonAdd.BackColor = pButtonList[index - 1].BackColor;
                                buttonAdd.FlatStyle = FlatStyle.Flat;
                                buttonAdd.FlatAppearance.BorderSize = 0;
                            }
                        }

                        else if (JalvaVel.SdlCache.ActiveTerminal.PosTheme == (int)PosThemes.Small)
                        {
                            if (pButtonList[index - 1].BackColor.IsEmpty)
                            {
                                if (pButtonType == ButtonTypes.Category)
                                {
                                    buttonAdd.BackColor = _BackColorCategory;
                                    buttonAdd.ForeColor = _ForeColorCategory;
                                    buttonAdd.FlatStyle = FlatStyle.Flat;
                                    buttonAdd.FlatAppearance.BorderSize = 1;
                                    // In the Small theme every button is flat with a 1-pixel
                                    // border: AliceBlue for categories and subcategories, White
                                    // for products and custom-coloured buttons.
                                    buttonAdd.FlatAppearance.BorderColor = Color.AliceBlue;
                                }

                                else if (pButtonType == ButtonTypes.SubCategory)
                                {
                                    buttonAdd.BackColor = _BackColorSubCategory;
                                    buttonAdd.ForeColor = _ForeColorSubCategory;
                                    buttonAdd.FlatStyle = FlatStyle.Flat;
                                    buttonAdd.FlatAppearance.BorderSize = 1;
                                    buttonAdd.FlatAppearance.BorderColor = Color.AliceBlue;
                                }

                                else if (pButtonType == ButtonTypes.Product)
                                {
                                    buttonAdd.BackColor = _BackColorProduct;
                                    buttonAdd.ForeColor = _ForeColorProduct;
                                    buttonAdd.FlatStyle = FlatStyle.Flat;
                                    buttonAdd.FlatAppearance.BorderSize = 1;
                                    buttonAdd.FlatAppearance.BorderColor = Color.White;
                                }
                            }
                            else
                            {
                                //custom colored
                                buttonAdd.ForeColor = pButtonList[index - 1].ForeColor;
                                buttonAdd.BackColor = pButtonList[index - 1].BackColor;
                                buttonAdd.FlatStyle = FlatStyle.Flat;
                                buttonAdd.FlatAppearance.BorderSize = 1;
                                buttonAdd.FlatAppearance.BorderColor = Color.White;
                            }
                        }
                        else
                        {
                            //Tab
                            if (pButtonList[index - 1].BackColor.IsEmpty)
                            {
                                // For any other theme only the colours are set and FlatStyle is
                                // left at the button default.
                                if (pButtonType == ButtonTypes.Category)
                                {
                                    buttonAdd.BackColor = _BackColorCategory;
                                    buttonAdd.ForeColor = _ForeColorCategory;
                                }

                                else if (pButtonType == ButtonTypes.SubCategory)
                                {
                                    buttonAdd.BackColor = _BackColorSubCategory;
                                    buttonAdd.ForeColor = _ForeColorSubCategory;
                                }

                                else if (pButtonType == ButtonTypes.Product)
                                {
                                    buttonAdd.BackColor = _BackColorProduct;
                                    buttonAdd.ForeColor = _ForeColorProduct;
                                }
                            }
                            else
                            {
                                //custom colored
                                buttonAdd.ForeColor = pButtonList[index - 1].ForeColor;
                                buttonAdd.BackColor = pButtonList[index - 1].BackColor;
                            }
                        }

                        //selecting first category
                        if (pButtonType == ButtonTypes.Category)
                        {
                            // The count check is on the whole list, so this fires only when a
                            // single category exists. The click itself waits until every button
                            // has been added.
                            if (pButtonList.Count == 1)
                            {
                                buttonToCharge = buttonAdd;
                            }
                        }
                    }//end showing button
                    #endregion


                    //disabling non-availible buttons
                    #region show empty space here with no borders, no mouse event, no click event 
                    else
                    {
                        // A filler takes the product panel's colours and no border whatever panel
                        // it is placed on. Being disabled, it cannot raise a click.
                        buttonAdd.BackColor = panelProducts.BackColor;
                        buttonAdd.ForeColor = panelProducts.ForeColor;
                        buttonAdd.FlatStyle = FlatStyle.Flat;
                        buttonAdd.FlatAppearance.BorderSize = 0;
                        buttonAdd.Enabled = false;
                    }
                    #endregion
                }//end else for not available

                #region location :when to start new line
                // Example with width 130: the first button in a row is at x 0, the second at 130
                // and the third at 260. A new row starts again at 0.
                if (tabIndex == 1) extraSpace = 0;//start from left border
                else extraSpace += addedButtonExtra;//start after button addded from left

                // The position uses tabIndex and row as they stand before this iteration advances
                // them at the bottom of the loop.
                buttonAdd.Location = new Point(extraSpace, row);
                #endregion

                //attaching button to panel
                if (pButtonType == ButtonTypes.Category) panelCategories.Controls.Add(buttonAdd);
                else if (pButtonType == ButtonTypes.SubCategory) panelSubCategories.Controls.Add(buttonAdd);
                else if (pButtonType == ButtonTypes.Product) panelProducts.Controls.Add(buttonAdd);

                //when to line:end of line or for empty space
                int widthLimit = 0;
                // widthLimit is how many buttons the current row may hold. It is recomputed for
                // every button because it can depend on the row number and, for products, on the
                // index.
                if (pButtonType == ButtonTypes.Category)
                {
                    //no More button, as it is not required for categories.
                    buttonMoreCategories.Visible = tnumber > (JalvaVel.SdlCache.ActiveTerminal.Layout == LayoutMode.Full ? 4 : 8);
                    // At or below the threshold categories run 4 per row. Above it they run 3 per
                    // row, except in Compact layout where even rows (row / 80 = 0, 2, …) take 4.
                    // That gives 7 per row pair, matching the padding block of 7.
                    if (!(tnumber > (JalvaVel.SdlCache.ActiveTerminal.Layout == LayoutMode.Full ? 4 : 8))) widthLimit = 4;
                    else
                    {
                        widthLimit = 3;
                        if (JalvaVel.SdlCache.ActiveTerminal.Layout == LayoutMode.Compact && (row / 80) % 2 == 0)
                            widthLimit = 4;
                    }
                }
                else if (pButtonType == ButtonTypes.SubCategory)
                {
                    // Above 8 subcategories, even rows hold 4 and odd rows hold 3. The 14-slot
                    // example above fills rows of 4, 3, 4 and 3 exactly.
                    buttonMoreSubCategories.Visible = tnumber > 8;
                    if (!(tnumber > 8)) widthLimit = 4;
                    else
                    {
                        if ((row / 80) % 2 == 0) widthLimit = 4;
                        else widthLimit = 3;
                    }
                }
                else if (pButtonType == ButtonTypes.Product)
                {
                    // lim is the product count above which the More-products button is shown: 22
                    // or 23 in Full layout and 16 or 18 in Compact layout, with or without the
                    // separator.
                    int lim = 0;
                    //Tab more product
                    if (JalvaVel.SdlCache.ActiveTerminal.Layout == LayoutMode.Full)
                        lim = JalvaVel.SdlCache.ActiveTerminal.ShowSeparator ? 22 : 23;
                    else
                        lim = JalvaVel.SdlCache.ActiveTerminal.ShowSeparator ? 16 : 18;  //protoSkins

                    buttonMoreProducts.Visible = tnumber > lim;
                    // Products default to 8 per row. The index checks below override this at the
                    // last button of each layout block.
                    widthLimit = 8;
                }

                //if product then it is slightly different
                //first row 8/9 is different then rest
                if (pButtonType == ButtonTypes.Product)
                {
                    if (JalvaVel.SdlCache.ActiveTerminal.Layout == LayoutMode.Full)
                    {
                        if (JalvaVel.SdlCache.ActiveTerminal.ShowSeparator)
                        {
                            // Full layout with the separator: in each block of 21, indexes 1–16
                            // fill two rows of 8 and index 21 is the fifth button of the third
                            // row. A limit of 5 breaks the row there, giving 8, 8, 5. When there
                            // are 22 or fewer products the limit becomes 6, so no break happens at
                            // 21.
                            if (index == 21 || index == 42 || index == 63 || index == 84 || index == 105 || index == 126 || index == 147 || index == 168 || index == 189)
                                widthLimit = (tnumber <= 22) ? 6 : 5;
                        }
                        else
                        {
                            // Full layout without the separator: index 22 is the sixth button of
                            // the third row. A limit of 6 gives blocks of 8, 8, 6, and 23 or fewer
                            // products use 7, so the row continues.
                            if (index == 22 || index == 44 || index == 66 || index == 88 || index == 110 || index == 132 || index == 154 || index == 176 || index == 198)
                                widthLimit = (tnumber <= 23) ? 7 : 6;
                        }
                    }
                    else
                    {
                        // Compact layout uses 4 per row. With the separator, index 17 starts a
                        // fifth row at tabIndex 1. A limit of 1 closes that row at once, so each
                        // block of 17 is four rows of 4 plus one button. A limit of 2 (18 or fewer
                        // products) lets index 18 join the same row.
                        widthLimit = 4;
                        if (JalvaVel.SdlCache.ActiveTerminal.ShowSeparator)
                        {
                            if (index == 17 || index == 34 || index == 51 || index == 68 || index == 85 || index == 102 || index == 119 || index == 136 || index == 153)
                            {
                                widthLimit = (tnumber <= 18) ? 2 : 1;
                            }
                        }
                        else
                        {
                            // Compact layout without the separator: index 18 is the second button
                            // of the fifth row. Both 1 and 2 close the row there, so each block of
                            // 18 is four rows of 4 plus a row of 2.
                            if (index == 18 || index == 36 || index == 54 || index == 72 || index == 90 || index == 108 || index == 126 || index == 144 || index == 162)
                            {
                                widthLimit = (tnumber <= 19) ? 2 : 1;
                            }
                        }
                    }
                    
                }
                // A row is closed when its slot count reaches widthLimit. The check runs after
                // placement, so it sets the position of the next button.
                if (tabIndex < widthLimit)
                    tabIndex++;//button in same line
                else
                {
                    tabIndex = 1;//first button created in second line
                    // The step equals the button height of 80.
                    row += 80;//two line next y-axis to start again
                }
            }//end create button

            //execute click action for first category after loading everything
            if (buttonToCharge != null)
                buttonToCharge.PerformClick();
        }

        /// <summary>
        /// Hides the matching More button and removes every control from that type's panel. An
        /// unrecognised type changes nothing.
        /// </summary>
        private void clearButtons(ButtonTypes pButtonType)
        {
            if (pButtonType == ButtonTypes.Category)
            {
                buttonMoreCategories.Visible = false;
                panelCategories.Controls.Clear();
            }

            else if (pButtonType == ButtonTypes.SubCategory)
            {
                buttonMoreSubCategories.Visible = false;
                panelSubCategories.Controls.Clear();
            }

            else if (pButtonType == ButtonTypes.Product)
            {
                buttonMoreProducts.Visible = false;
                panelProducts.Controls.Clear();
            }
        }

        /// <summary>
        /// Removes from the product panel each PosButton whose ButtonInfo has a positive
        /// SubCategoryID. GetType compares the exact type, so subclasses are not matched. Tagged
        /// buttons are cast straight to ButtonInfo.
        /// </summary>
        private void clearSubCategoryButtons()
        {
            // Matches are collected first and removed afterwards, because removing from Controls
            // while a foreach enumerates it throws InvalidOperationException.
            List<Control> controlsToRemove = new List<Control>();
            foreach (Control c in panelProducts.Controls)
            {
                if (c.GetType() == typeof(PosButton))
                {
                    if (c.Tag != null)
                    {
                        if (((ButtonInfo)(c.Tag)).SubCategoryID > 0)
                        {
                            controlsToRemove.Add(c);
                        }
                    }
                }
            }

            foreach (Control control in controlsToRemove)
                panelProducts.Controls.Remove(control);
        }
        #endregion

        #region categories
        //make list of Category button to create.

        private void loadCategories()
        {
            //if volgende lijn weggehaald, kreeg ik de message omdat SdlCache.ActiveTerminal.TerminalNo null is.
            if (string.IsNullOrEmpty(SdlCache.ActiveTerminal.TerminalNo)) return;

            // Only the subcategory and product panels are cleared here. The category panel is
            // cleared inside addButtons, which runs only when the product-type cache is non-empty
            // and mPosTerm.ProductTypes is set.
            List<ButtonInfo> categories = new List<ButtonInfo>();

            clearButtons(ButtonTypes.SubCategory);
            clearButtons(ButtonTypes.Product);

            if (SdlCache.ProductTypes.Count > 0)
            {
                //if there is no containment production type in terminalsettings then no buttons should be shown
                if (mPosTerm.ProductTypes == null) return;
                // Order comes from the server's display sequence for this terminal and is reversed
                // in place when the terminal is set to descending order.
                List<BrameviaProductType> catList = SdlDB.DBServer.GetCategoryDisplaySequences(SdlCache.ActiveTerminal.POSTerminalID);
                if (SdlCache.ActiveTerminal.DescendingOrder) catList.Reverse();
                foreach (BrameviaProductType PT in catList)
                {
                    // Inactive categories and categories blocked for POS get no button.
                    if (!PT.IsActive || PT.BlockPOS) continue;
                    //storagearea storing with category
                    //may be a category is not utilized in any printer then we show it selectable but while charging again we check the storage area from local cache;
                    List<CategoryStoragePrinter> catprinters = mPosTerm.CategoryStoragePrinterList.Where(row => row.CategoryID == PT.ProductTypeID).ToList();
                    // One ButtonInfo is built for each storage-printer row of this category, so a
                    // category with no such rows gets no button. StorageAreaID is copied only when
                    // positive. Whether Contains drops a repeat depends on how ButtonInfo defines
                    // equality.
                    foreach (var item in catprinters)
                    {
                        // The sellability test does not depend on the row, so every row of a
                        // category gets the same answer.
                        if (!categoryHasSomethingToSell(PT.ProductTypeID)) continue;
                        ButtonInfo b = new ButtonInfo();
                        b.ProductTypeID = PT.ProductTypeID;
                        b.Name = PT.Name;
                        if (item.StorageAreaID > 0) //Storing createable category buttons based on storage area
                            b.StorageAreaID = item.StorageAreaID;
                        if (!categories.Contains(b)) categories.Add(b);
                    }
                }

                addButtons(ButtonTypes.Category, categories);
            }
        }

        /// <summary>
        /// Returns true at the first active product that lists the id as its primary type or in
        /// CategoryID2 to CategoryID5 and is not marked NeverSold. Returns false for an empty cache
        /// or when no product qualifies.
        /// </summary>
        private bool categoryHasSomethingToSell(int pProductTypeID)
        {
            if (SdlCache.Products.Count > 0)
            {
                foreach (BrameviaProduct product in SdlCache.Products)
                {
                    if (!product.IsActive) continue;
                    if (product.ProductTypeID != pProductTypeID &&
                        product.CategoryID2 != pProductTypeID &&
                        product.CategoryID3 != pProductTypeID &&
                        product.CategoryID4 != pProductTypeID &&
                        product.CategoryID5 != pProductTypeID) continue;
                    if (!product.NeverSold) return true;
                }
            }
            return false;//nothing to sell
        }
        #endregion

        /// <summary>
        /// Every real button from addButtons carries a ButtonInfo in Tag, and that Tag (bii)
        /// supplies the ids passed down. The branch is chosen by the name prefix.
        /// </summary>
        private void button_Click(object sender, EventArgs e)
        {
            #region get info store in tag

            PosButton b = (PosButton)sender;

            ButtonInfo bi;
            ButtonInfo bii = (ButtonInfo)b.Tag;
            List<ButtonInfo> BIList = new List<ButtonInfo>();
            #endregion

            #region Category click
            //Categorie
            if (b.Name.StartsWith("Categories"))
            {
                //Setting color for buttons to show which one pressed before current
                b.BackColor = _BackColorTransTab;
                b.ForeColor = _ForeColorTransTab;
                // The clicked button gets the TransTab colours, and resetColors receives it
                // together with the button type.
                resetColors(ButtonTypes.Category, b);

                #region Display stored subcategory in Category
                //fetch saved sub categories and add buttons
                if (SdlCache.SubCategories.Count > 0)
                {
                    //display subcategory from next screen;calling the latest rather than using sdlcache
                    List<SubCategory> subCatList = SdlDB.DBServer.GetSubCategoryDisplaySequences(SdlCache.ActiveTerminal.POSTerminalID, bii.ProductTypeID);
                    if (SdlCache.ActiveTerminal.DescendingOrder) subCatList.Reverse();
                    foreach (SubCategory sub in subCatList)
                    {
                        if (!sub.IsActive) continue;
                        if (sub.ProductTypeID != bii.ProductTypeID) continue;

                        bi = new ButtonInfo();
                        bi.ProductID = bii.ProductID;
                        bi.SubCategoryID = sub.SubCategoryID;
                        bi.ProductTypeID = bii.ProductTypeID;
                        bi.StorageAreaID = bii.StorageAreaID;
                        bi.Name = sub.Name;
                        if (!BIList.Contains(bi)) BIList.Add(bi);
                    }

                    // Runs even when no subcategory qualifies, and addButtons then leaves the
                    // subcategory panel empty.
                    addButtons(ButtonTypes.SubCategory, BIList);
                }
                #endregion

                #region Display stored Product (Category only) in Category
                //existing screen fetching product for selected category from cache includes 'Product Display Sequence in Terminals'
                //create a function to fetch prooduct from cache with this settings
                //show category only products
                //if just category products
                if (SdlCache.Products.Count > 0 && !SdlCache.ActiveTerminal.ShowCategoryProductsOnly)
                {
                    //display subcategory from next screen;calling the latest rather than using sdlcache
                    BIList = new List<ButtonInfo>();
                    // Passing -1 as the subcategory asks for the category's product sequence
                    // without a subcategory filter.
                    List<BrameviaProduct> prodList = SdlDB.DBServer.GetProductDisplaySequences(SdlCache.ActiveTerminal.POSTerminalID, bii.ProductTypeID, -1);
                    if (SdlCache.ActiveTerminal.DescendingOrder) prodList.Reverse();
                    foreach (BrameviaProduct prod in prodList)
                    {
                        if (!prod.IsActive) continue;
                        SubCategory subcat;
                        // A product is skipped if any of its five subcategory slots points to a
                        // subcategory of this category. Such products appear under that
                        // subcategory instead, so this list keeps products filed directly under
                        // the category.
                        if (prod.SubCategoryID > 0)
                        {
                            subcat = SdlCache.GetSubCategory(prod.SubCategoryID);
                            if (subcat.ProductTypeID == bii.ProductTypeID) continue;
                        }
                        if (prod.SubCategoryID2 > 0)
                        {
                            subcat = SdlCache.GetSubCategory(prod.SubCategoryID2);
                            if (subcat.ProductTypeID == bii.ProductTypeID) continue;
                        }
                        if (prod.SubCategoryID3 > 0)
                        {
                            subcat = SdlCache.GetSubCategory(prod.SubCategoryID3);
                            if (subcat.ProductTypeID == bii.ProductTypeID) continue;
                        }
                        if (prod.SubCategoryID4 > 0)
                        {
                            subcat = SdlCache.GetSubCategory(prod.SubCategoryID4);
                            if (subcat.ProductTypeID == bii.ProductTypeID) continue;
                        }
                        if (prod.SubCategoryID5 > 0)
                        {
                            subcat = SdlCache.GetSubCategory(prod.SubCategoryID5);
                            if (subcat.ProductTypeID == bii.ProductTypeID) continue;
                        }
                        // The product must also belong to the category through its primary type or
                        // one of CategoryID2 to CategoryID5.
                        if (prod.ProductTypeID != bii.ProductTypeID &&
                            prod.CategoryID2 != bii.ProductTypeID &&
                            prod.CategoryID3 != bii.ProductTypeID &&
                            prod.CategoryID4 != bii.ProductTypeID &&
                            prod.CategoryID5 != bii.ProductTypeID) continue;

                        decimal stock;
                        // mayShow decides whether the product is listed and returns its stock
                        // through the out parameter for the label and colours.
                        if (!mayShow(prod, bii.StorageAreaID, SdlCache.ActiveTerminal.ShowStock, out stock)) continue;

                        bi = new ButtonInfo();

                        bi.ProductID = prod.ProductID;
                        bi.SubCategoryID = bii.SubCategoryID;//-1
                        bi.ProductTypeID = bii.ProductTypeID;
                        bi.StorageAreaID = bii.StorageAreaID;
                        bi.IsStockItem = false;
                        // The label is the product Name when codes are shown, otherwise its
                        // Description. With stock shown, stock and small products get the stock in
                        // parentheses, for example "Cola (12)".
                        bi.Name =
                            ((SdlCache.ActiveTerminal.ShowProductsCode ? prod.Name : prod.Description) +
                            (SdlCache.ActiveTerminal.ShowStock && (prod.IsStockItem || prod.IsSmallProduct) ? " (" + stock.ToString() + ")" : "")); //stock in parentheses
                        bi.StockOnHand = stock;
                        bi.IsStockItem = prod.IsStockItem || prod.IsSmallProduct;
                        if (SdlCache.ActiveTerminal.ShowStock)
                        {
                            if (prod.IsStockItem)
                            {
                                // A red warning goes on a stock item when it is a count item
                                // (MeasurementTypeID 0) with stock below the sales quantity, or
                                // when its stock is exactly zero. For example, sales quantity 2
                                // and stock 1 turns it red.
                                if ((stock < prod.SalesQuantity && prod.MeasurementTypeID == 0) ||
                                    stock == decimal.Zero)
                                {
                                    bi.ForeColor = Color.White;
                                    bi.BackColor = Color.Red;
                                }
                                else if (prod.MeasurementTypeID != 0 &&
                                    stock * prod.SalesQuantity < prod.SalesQuantity)
                                {
                                    bi.ForeColor = Color.White;
                                    bi.BackColor = Color.Red;
                                }
                            }
                            else if (prod.IsSmallProduct)
                            {
                                // Small products use the same two tests but have no separate zero
                                // check. Zero stock still turns a count item red whenever its
                                // sales quantity is positive.
                                if (prod.MeasurementTypeID != 0 &&
                                    stock * prod.SalesQuantity < prod.SalesQuantity)
                                {
                                    bi.ForeColor = Color.White;
                                    bi.BackColor = Color.Red;
                                }
                                else if (prod.MeasurementTypeID == 0 &&
                                    stock < prod.SalesQuantity)
                                {
                                    bi.ForeColor = Color.White;
                                    bi.BackColor = Color.Red;
                                }
                            }

                        }
                        // Appends the price as a second line of the label.
                        if (SdlCache.ActiveTerminal.ShowProductsPrice) getProductPrice(ref bi);
                        if (!BIList.Contains(bi)) BIList.Add(bi);//check: available=true?
                    }
                    // Replaces the product panel with this category's products, so a category
                    // click always refreshes both lower panels.
                    addButtons(ButtonTypes.Product, BIList);
                }
                #endregion

            }
            #endregion

            #region Subcategory Click
            else if (b.Name.StartsWith("SubCategories"))
            {
                b.BackColor = _BackColorTransTab;
                b.ForeColor = _ForeColorTransTab;
                // Same highlighting as a category click, applied within the subcategory panel.
                resetColors(ButtonTypes.SubCategory, b);

                // The list starts from whatever getCurrentProducts returns. This subcategory's
                // products are appended after it, and addButtons rebuilds the product panel from
                // the combined list.
                BIList = getCurrentProducts();

                #region Display stored Product for selected Subcategory
                //fetch saved products and add to buttons
                if (SdlCache.Products.Count > 0)
                {
                    //display subcategory from next screen;calling the latest rather than using sdlcache
                    List<BrameviaProduct> prodList = SdlDB.DBServer.GetProductDisplaySequences(SdlCache.ActiveTerminal.POSTerminalID, bii.ProductTypeID, bii.SubCategoryID);
                    if (SdlCache.ActiveTerminal.DescendingOrder) prodList.Reverse();
                    foreach (BrameviaProduct prod in prodList)
                    {
                        if (!prod.IsActive) continue;
                        // Products with no subcategory in any slot are skipped. The rest must name
                        // the clicked subcategory in one of their five slots.
                        if (prod.SubCategoryID <= 0 && prod.SubCategoryID2 <= 0 &&
                            prod.SubCategoryID3 <= 0 && prod.SubCategoryID4 <= 0 &&
                            prod.SubCategoryID5 <= 0) continue;

                        if (prod.SubCategoryID != bii.SubCategoryID &&
                            prod.SubCategoryID2 != bii.SubCategoryID &&
                            prod.SubCategoryID3 != bii.SubCategoryID &&
                            prod.SubCategoryID4 != bii.SubCategoryID &&
                            prod.SubCategoryID5 != bii.SubCategoryID) continue;
                        decimal stock;
                        // The clicked subcategory button's StorageAreaID came from its category,
                        // so stock is read from the same storage area.
                        if (!mayShow(prod, bii.StorageAreaID, SdlCache.ActiveTerminal.ShowStock, out stock)) continue;

                        bi = new ButtonInfo();

                        bi.ProductID = prod.ProductID;
                        bi.SubCategoryID = bii.SubCategoryID;
                        bi.ProductTypeID = bii.ProductTypeID;
                        bi.StorageAreaID = bii.StorageAreaID;
                        bi.IsStockItem = false;
                        bi.Name = (SdlCache.ActiveTerminal.ShowProductsCode ? prod.Name : prod.Description) +
                            (SdlCache.ActiveTerminal.ShowStock && (prod.IsStockItem || prod.IsSmallProduct) ? " (" + stock.ToString() + ")" : "");  //stock in parentheses
                        bi.StockOnHand = stock;
                        bi.IsStockItem = prod.IsStockItem || prod.IsSmallProduct;

                        if (SdlCache.ActiveTerminal.ShowStock)
                        {
                            if (prod.IsStockItem)
                            {
                                if ((stock < prod.SalesQuantity && prod.MeasurementTypeID == 0) ||
                                    stock == decimal.Zero)
                                {
                                    bi.ForeColor = Color.White;
                                    bi.BackColor = Color.Red;
                                }
                                else if (prod.MeasurementTypeID != 0 &&
                                    stock * prod.SalesQuantity < prod.SalesQuantity)
                                {
                                    bi.ForeColor = Color.White;
                                    bi.BackColor = Color.Red;
                                }
                            }
                            else if (prod.IsSmallProduct)
                            {
                                if (prod.MeasurementTypeID != 0 &&
                                    stock * prod.SalesQuantity < prod.SalesQuantity)
                                {
                                    bi.ForeColor = Color.White;
                                    bi.BackColor = Color.Red;
                                }
                                else if (prod.MeasurementTypeID == 0 &&
                                    stock < prod.SalesQuantity)
                                {
                                    bi.ForeColor = Color.White;
                                    bi.BackColor = Color.Red;
                                }
                            }

                        }

                        if (SdlCache.ActiveTerminal.ShowProductsPrice) getProductPrice(ref bi);
                        if (!BIList.Contains(bi)) BIList.Add(bi);//check: available=true?
                    }
                    // Rebuilds the product panel. The labels and red warnings follow the same
                    // rules as for category products.
                    addButtons(ButtonTypes.Product, BIList);
                }
                #endregion
            }
            #endregion

            #region Product Click
            else if (b.Name.StartsWith("Products"))
            {
                //Shisha Discount Applying
                mProductCharged = DateTime.Now;
                // mProductCharged is stamped before the POS tab is loaded, and the charging path
                // resets it to MinValue afterwards. The tab's room list decides the resource id
                // used for the charge.
                BrameviaPosTab posTab = new BrameviaPosTab();
                SdlDB.DBServer.LoadPosTab1(ref posTab, mSelectedPosTabID);
                int resID;

                BrameviaProduct productInfo;
                //Never sell out of stock;
                if (SdlCache.ActiveTerminal.DisableSales && getStockUnits(bii.ProductID, bii.StorageAreaID) <= decimal.Zero && bii.IsStockItem)
                {
                    // Charging is refused only when the terminal disables sales, the product's
                    // stock units in this storage area are zero or less, and the button marks it
                    // as a stock item.
                    ErrorAlertBox popup = new ErrorAlertBox("Out of Stock!\n\nTerminal Settings do not allow you to charge a product with no stock on hand.",
                        "Semper - Out of Stock", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                    popup.ShowDialog();
                }
                else
                {
                    // With no rooms the charge uses -1 and one room is used directly. With several
                    // rooms a picker is shown, and choosing nothing returns before anything is
                    // charged.
                    resID = -1; //defauling resource ID
                    if (posTab.Rooms.Count == 1)
                    {
                        resID = posTab.Rooms[0];
                    }
                    else if (posTab.Rooms.Count > 1)
                    {
                        SuhSellingOptions sso = new SuhSellingOptions(posTab.PosTabID, SuhSellingOptions.FormType.Rooms);//show  only selection for selected POS Tab
                        sso.ShowDialog(this);
                        if (sso.SelectedIDs.Count == 0) return;
                        resID = sso.SelectedIDs[0];
                    }

                    // mResID holds the chosen resource only while the charge runs and is set back
                    // to -1 afterwards.
                    mResID = resID;

                    #region handle scale product
                    // Scale products go to chargeScaleProduct with only the product. Everything
                    // else is charged with quantity 1 and the button's category, subcategory and
                    // storage ids, with the double flag taken from the product.
                    productInfo = SdlCache.GetProduct(bii.ProductID);
                    if (IsScaleProduct(productInfo)) chargeScaleProduct(productInfo);
                    else chargeProduct(bii.ProductID, bii.StorageAreaID, resID, 1, -1, -1, bii.ProductTypeID, canBeChargedAsDouble(bii.ProductID), bii.SubCategoryID);
                    // Only stock-item buttons, whose label can include a stock count, are passed
                    // to resetButton after charging.
                    if (bii.IsStockItem)//ony for stock products
                        resetButton(b);
                    mResID = -1;
                    mProductCharged = DateTime.MinValue;
                    #endregion
                }
            }
            #endregion
        }

        /// <summary>
        /// Returns the cached product's CanBeSoldAsDouble flag without asking the user, and false
        /// for an id of zero or less.
        /// </summary>
        private bool canBeChargedAsDouble(int pProductID)
        {
            if (pProductID > 0)
            {
                BrameviaProduct productCategory = SdlCache.GetProduct(pProductID);
                return productCategory.CanBeSoldAsDouble;
            }
            else return false;
        }


        //60543
        //asking if to charge a product as double or single
        private bool askChargeDouble(BrameviaProduct pProduct, ref bool pChargeAsDouble)
        {
            // The return value means carry on and pChargeAsDouble says how. A product that cannot
            // be sold as double returns true with single, without any dialog.
            pChargeAsDouble = false;
            if (pProduct.CanBeSoldAsDouble)
            {
                //fit text in one line
                SuhSelectionForm mSelectionForm = new SuhSelectionForm("Single", "Double", "Cancel", true, new List<int>() { (int)SuhSelectionForm.SelectionTheme.HighlightCancelButton });
                mSelectionForm.Text = "Charge product : " + pProduct.Name + " - " + pProduct.Description;
                mSelectionForm.ShowDialog();
                switch (mSelectionForm.ButtonTag)
                {
                    case (int)SuhSelectionForm.SelectionResults.Selection1:
                    case (int)SuhSelectionForm.SelectionResults.Selection2:
                        // Selection1 is single and Selection2 is double. Any other result,
                        // including Cancel, returns false so the caller does not charge.
                        pChargeAsDouble = mSelectionForm.ButtonTag == (int)SuhSelectionForm.SelectionResults.Selection2;
                        break;
                    default://cancel
                        return false;
                }
            }
            return true;
        }

        //attaching product price to button;define formate
        private void getProductPrice(ref ButtonInfo pButtonInfo)
        {
            // Appends a second line with the currency symbol and today's price from the first
            // month-rate entry for this product. The day of the month picks the array slot, so the
            // 15th reads index 14.
            bool todisplay = false;
           
            if (mMonthRate != null)
            {
                if (mMonthRate.mRateVals != null)
                {
                    foreach (BrameviaMonthRates.kRateVals rtVal in mMonthRate.mRateVals)
                    {
                        if (rtVal.mProductID == pButtonInfo.ProductID)
                        {
                            pButtonInfo.Name += "\n" + SdlCache.ActiveVenueCurrencySymbol;

                            // Rate type 1 shows the adult per-person price with " pp". Other types
                            // show the unit price, both formatted with two decimals, for example
                            // "$2.50".
                            if (rtVal.mRateType == 1)//Price Rate
                            {
                                pButtonInfo.Name += rtVal.mAdultpp[DateTime.Now.Day - 1].ToString("0.00") + " pp";
                            }
                            else
                                pButtonInfo.Name += rtVal.mUnit[DateTime.Now.Day - 1].ToString("0.00");
                            todisplay = true;
                            break;
                        }
                    }
                }
            }
            // With no month rate or no matching entry the label still gets a price line of the
            // currency symbol followed by 0.00.
            if (!todisplay) // if product does not exist in mMonthRate or mMonthRate does not exist add just the symbol
            {
                pButtonInfo.Name += "\n" + SdlCache.ActiveVenueCurrencySymbol+"0.00";
            }
        }

        #endregion //form load

        #endregion //back end methodes

        #endregion //methods
    }
}
