/*
 * Styles the point-of-sale form for one of three themes chosen by the active terminal's PosTheme,
 * and sizes tiles by its Layout value. Each call styles the one button passed in, then styles the
 * fixed navigation buttons, the status labels and the background panels again. It also writes the
 * category, subcategory, product and transaction-tab colour and font fields, which this method
 * never reads itself. Within each branch, steps run in a fixed order: generic tile size, then the
 * parent-based size, then the selectable-type and ExcludeResSystem checks. Each later step
 * overrides the earlier ones, so their order decides the final sizes.
 */
#region Using Directives

using System.Deployment.Application;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Media;

using System.Data.OleDb;


using System.Xml.Serialization;
using System.Security.AccessControl;
using JalvaVel;
using SharedUtils;
using SulUtils;


#endregion Using Directives

namespace MiraLor
{
    public partial class MiraLorForm : Form
    {
        #region Support function(s)

        /// <summary>
        /// Applies the terminal's theme to one button and also restyles the shared panels, labels
        /// and fixed navigation buttons each time it runs, so calling it for every button repeats
        /// that shared work. The colour fields it sets (_ForeColorCategory, _BackColorProduct and
        /// the rest) are read elsewhere, so they hold whatever theme ran last.
        /// </summary>
        private void setButtonTheme(PosButton pButton)
        {
            // PosTheme 0 and 1 pick the two flat themes; every other value, including negative or
            // unassigned numbers, falls through to the standard Windows theme.
            switch (SdlCache.ActiveTerminal.PosTheme)
            {
                // The first flat theme gives almost every fixed button a one-pixel border in (26,
                // 78, 133), the same value later painted onto the background panels, so outlines
                // share one colour across the screen. Only buttonSettings and Supportbutton get
                // BorderSize 0, and their BackColor equals panelPosTab's, so they show as plain
                // areas of the header band.
                case 0:  //Brand Theme

                    // New Font objects are created on every call and replace the previous _Font
                    // and _FontLarge without disposing them.
                    _Font = new System.Drawing.Font("Franklin Gothic Medium", 12);
                    // The large font is two points bigger than the normal one. Neither font is
                    // assigned to any control in this method; both are only stored in fields, so a
                    // theme change affects fonts only where other code reads _Font and _FontLarge.
                    _FontLarge = new System.Drawing.Font("Franklin Gothic Medium", 14);

                    // The passed button is styled before the shared controls. Every property is
                    // set unconditionally, so calling this again for a button that is already
                    // styled writes the same values again and has no other effect.
                    pButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    pButton.FlatAppearance.BorderSize = 1;
                    pButton.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);
                    pButton.ForeColor = Color.FromArgb(26, 78, 133);
                    pButton.BackColor = Color.FromArgb(229, 229, 229);
                    // panelPosTab takes the border colour used for all the flat buttons above it,
                    // so the buttons' outlines merge into the panel behind them instead of showing
                    // as a separate line.
                    panelPosTab.BackColor = Color.FromArgb(26, 78, 133);
                    // Sets the default tile size first; the parent check further down overrides it
                    // for product and action buttons, so that check must stay after this line.
                    pButton.Size = new System.Drawing.Size(140, 110);
                    // These eight fields are written but not applied here. Themes 0 and 1 write
                    // identical values for seven of them and differ only in _BackColorProduct
                    // (AliceBlue here, (209, 233, 255) in theme 1), so changing one flat theme's
                    // values does not update the other's.
                    _ForeColorTransTab = Color.White;
                    _BackColorTransTab = Color.FromArgb(0, 121, 161);
                    // The category, subcategory and product text colour is (6, 78, 133), which is
                    // not the (26, 78, 133) used for the button text and borders in this branch;
                    // the two values are kept separately in each flat theme.
                    _ForeColorCategory = Color.FromArgb(6, 78, 133);
                    _BackColorCategory = Color.FromArgb(170, 170, 170);
                    _ForeColorSubCategory = Color.FromArgb(6, 78, 133);
                    _BackColorSubCategory = Color.FromArgb(200, 206, 215);
                    _ForeColorProduct = Color.FromArgb(6, 78, 133);
                    _BackColorProduct = Color.AliceBlue;

                    //Overide the colour for following buttons
                    buttonLogOff.BackColor = Color.FromArgb(192, 0, 0);
                    // The log off button gets the red (192, 0, 0) with white text, the same pair
                    // given to buttonBack and SearchPanelCancelBtn further down this branch.
                    buttonLogOff.ForeColor = Color.White;
                    buttonLogOff.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonLogOff.FlatAppearance.BorderSize = 1;
                    buttonLogOff.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);
                    // Wide buttons are 285 = 2 × 140 + 5, so one of them spans two standard tiles
                    // plus the 5 pixel gap between them.
                    buttonLogOff.Size = new System.Drawing.Size(285, 110);
                    // All fixed buttons in the flat themes get zero padding, while the standard
                    // theme gives them 3 pixels on every side. Any button that switches themes has
                    // its padding reset here as well as its colours.
                    buttonLogOff.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);

                    // The cash button is set to one standard tile here. The mPosSelectableTypes
                    // check at the end of the branch may widen it again, so this size is only
                    // final when two or fewer types are configured.
                    buttonCashHome.BackColor = Color.FromArgb(229, 229, 229);
                    buttonCashHome.ForeColor = Color.FromArgb(26, 78, 133);
                    buttonCashHome.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonCashHome.FlatAppearance.BorderSize = 1;
                    buttonCashHome.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);
                    buttonCashHome.Size = new System.Drawing.Size(140, 110);
                    // This sets the padding of buttonCashUp, not buttonCashHome, even though it
                    // sits in the buttonCashHome block; the same pattern repeats in every theme.
                    buttonCashUp.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);

                    // The credit card button is styled even when the selectable-type check later
                    // hides it. Nothing in this method sets Visible to true, so this styling is
                    // only seen if it was visible before the call.
                    buttonCreditCardHome.BackColor = Color.FromArgb(229, 229, 229);
                    buttonCreditCardHome.ForeColor = Color.FromArgb(26, 78, 133);
                    buttonCreditCardHome.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonCreditCardHome.FlatAppearance.BorderSize = 1;
                    buttonCreditCardHome.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);
                    buttonCreditCardHome.Size = new System.Drawing.Size(140, 110);
                    buttonCreditCardHome.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);

                    // The cash drawer button is always wide (285) in this theme, independent of
                    // mPosSelectableTypes, unlike the cash button, whose width depends on that
                    // count.
                    buttonCashDrawer.BackColor = Color.FromArgb(229, 229, 229);
                    buttonCashDrawer.ForeColor = Color.FromArgb(26, 78, 133);
                    buttonCashDrawer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonCashDrawer.FlatAppearance.BorderSize = 1;
                    buttonCashDrawer.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);
                    buttonCashDrawer.Size = new System.Drawing.Size(285, 110);
                    buttonCashDrawer.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);

                    // This branch never sets a Location, so PayoutButton and the other home
                    // buttons stay at their designer positions or at the positions the last theme
                    // 1 or standard call gave them.
                    PayoutButton.BackColor = Color.FromArgb(229, 229, 229);
                    PayoutButton.ForeColor = Color.FromArgb(26, 78, 133);
                    PayoutButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    PayoutButton.FlatAppearance.BorderSize = 1;
                    PayoutButton.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);
                    PayoutButton.Size = new System.Drawing.Size(140, 110);
                    PayoutButton.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);

                    // The docket home button takes the two-tile width of 285, so together with the
                    // wide log off and cash drawer buttons it fills a full row of the home grid.
                    buttonDocketHome.BackColor = Color.FromArgb(229, 229, 229);
                    buttonDocketHome.ForeColor = Color.FromArgb(26, 78, 133);
                    buttonDocketHome.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonDocketHome.FlatAppearance.BorderSize = 1;
                    buttonDocketHome.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);
                    buttonDocketHome.Size = new System.Drawing.Size(285, 110);
                    buttonDocketHome.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);

                    // DateSearchButton and ClearSearchButton get colours and borders only; no Size
                    // or Location is set for them in any theme, so their layout comes from the
                    // designer alone.
                    DateSearchButton.BackColor = Color.FromArgb(229, 229, 229);
                    DateSearchButton.ForeColor = Color.FromArgb(26, 78, 133);
                    DateSearchButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    DateSearchButton.FlatAppearance.BorderSize = 1;
                    DateSearchButton.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);

                    ClearSearchButton.BackColor = Color.FromArgb(229, 229, 229);
                    ClearSearchButton.ForeColor = Color.FromArgb(26, 78, 133);
                    ClearSearchButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    ClearSearchButton.FlatAppearance.BorderSize = 1;
                    ClearSearchButton.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);

                    // The settings and support buttons get no BorderColor in this branch, and with
                    // BorderSize 0 none would be drawn.
                    buttonSettings.BackColor = Color.FromArgb(26, 78, 133);
                    buttonSettings.ForeColor = Color.White;
                    buttonSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonSettings.FlatAppearance.BorderSize = 0;

                    Supportbutton.BackColor = Color.FromArgb(26, 78, 133);
                    Supportbutton.ForeColor = Color.White;
                    Supportbutton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    Supportbutton.FlatAppearance.BorderSize = 0;

                    // buttonDocket, ProcessLogOffButton and buttonSendOrder are styled as a set,
                    // with the same (1, 121, 158) fill and the same Layout-based size. Keep the
                    // three blocks in step if one of them changes.
                    buttonDocket.BackColor = Color.FromArgb(1, 121, 158);
                    buttonDocket.ForeColor = Color.White;
                    buttonDocket.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonDocket.FlatAppearance.BorderSize = 1;
                    buttonDocket.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);

                    // Layout 0 gets 130×86 and every other Layout value gets 120×80. The parent
                    // check below tests Layout == 1 instead, so for Layout values above 1 the two
                    // checks choose different sizes.
                    if (SdlCache.ActiveTerminal.Layout == 0)
                        buttonDocket.Size = new System.Drawing.Size(130, 86);
                    else
                        buttonDocket.Size = new System.Drawing.Size(120, 80);

                    // This size check is the same as the one for buttonDocket, so Layout 0 gives
                    // 130×86 and any other value gives 120×80 for all three buttons in the row.
                    ProcessLogOffButton.BackColor = Color.FromArgb(1, 121, 158);
                    ProcessLogOffButton.ForeColor = Color.White;
                    ProcessLogOffButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    ProcessLogOffButton.FlatAppearance.BorderSize = 1;
                    ProcessLogOffButton.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);
                    if (SdlCache.ActiveTerminal.Layout == 0)
                        ProcessLogOffButton.Size = new System.Drawing.Size(130, 86);
                    else
                        ProcessLogOffButton.Size = new System.Drawing.Size(120, 80);

                    // With Layout 0, the send order button gets 130×86, matching a product tile in
                    // that layout, because the parent check below also gives 130×86 for Layout 0.
                    buttonSendOrder.BackColor = Color.FromArgb(1, 121, 158);
                    buttonSendOrder.ForeColor = Color.White;
                    buttonSendOrder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonSendOrder.FlatAppearance.BorderSize = 1;
                    buttonSendOrder.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);
                    if (SdlCache.ActiveTerminal.Layout == 0)
                        buttonSendOrder.Size = new System.Drawing.Size(130, 86);
                    else
                        buttonSendOrder.Size = new System.Drawing.Size(120, 80);

                    // Labels have no FlatStyle or FlatAppearance, so only their two colours
                    // change. All four share the (51, 153, 102) fill with white text in both flat
                    // themes.
                    BalanceAmountLabel.BackColor = Color.FromArgb(51, 153, 102);
                    BalanceAmountLabel.ForeColor = Color.White;

                    WaiterLabel.BackColor = Color.FromArgb(51, 153, 102);
                    WaiterLabel.ForeColor = Color.White;

                    labelOpenTable.BackColor = Color.FromArgb(51, 153, 102);
                    labelOpenTable.ForeColor = Color.White;

                    searchPanelLabel.BackColor = Color.FromArgb(51, 153, 102);
                    searchPanelLabel.ForeColor = Color.White;

                    // The three paging buttons use the same green as the labels above, and each
                    // keeps the designer size because no Size is set.
                    buttonMoreProducts.BackColor = Color.FromArgb(51, 153, 102);
                    buttonMoreProducts.ForeColor = Color.White;
                    buttonMoreProducts.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonMoreProducts.FlatAppearance.BorderSize = 1;
                    buttonMoreProducts.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);

                    buttonMoreSubCategories.BackColor = Color.FromArgb(51, 153, 102);
                    buttonMoreSubCategories.ForeColor = Color.White;
                    buttonMoreSubCategories.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonMoreSubCategories.FlatAppearance.BorderSize = 1;
                    buttonMoreSubCategories.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);

                    buttonMoreCategories.BackColor = Color.FromArgb(51, 153, 102);
                    buttonMoreCategories.ForeColor = Color.White;
                    buttonMoreCategories.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonMoreCategories.FlatAppearance.BorderSize = 1;
                    buttonMoreCategories.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);

                    // buttonBack repeats the log off red. In every theme the back button's
                    // BackColor is (192, 0, 0); only its border and flat style change between
                    // themes.
                    buttonBack.BackColor = Color.FromArgb(192, 0, 0);
                    buttonBack.ForeColor = Color.White;
                    buttonBack.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonBack.FlatAppearance.BorderSize = 1;
                    buttonBack.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);

                    // buttonCharge and the four search panel buttons below are styled only in this
                    // branch. Neither the white nor the standard branch touches them, so after
                    // switching from theme 0 they keep this branch's colours.
                    buttonCharge.BackColor = Color.FromArgb(1, 121, 158);
                    buttonCharge.ForeColor = Color.White;
                    buttonCharge.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonCharge.FlatAppearance.BorderSize = 1;
                    buttonCharge.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);

                    SearchPanelCancelBtn.BackColor = Color.FromArgb(192, 0, 0);
                    SearchPanelCancelBtn.ForeColor = Color.White;
                    SearchPanelCancelBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    SearchPanelCancelBtn.FlatAppearance.BorderSize = 1;
                    SearchPanelCancelBtn.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);

                    SearchPanelAddBtn.BackColor = Color.FromArgb(1, 121, 158);
                    SearchPanelAddBtn.ForeColor = Color.White;
                    SearchPanelAddBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    SearchPanelAddBtn.FlatAppearance.BorderSize = 1;
                    SearchPanelAddBtn.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);

                    // The quantity up and down buttons use the label green, so the two quantity
                    // controls share one colour and look different from the add and cancel buttons
                    // next to them.
                    SearchQtyLessBtn.BackColor = Color.FromArgb(51, 153, 102);
                    SearchQtyLessBtn.ForeColor = Color.White;
                    SearchQtyLessBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    SearchQtyLessBtn.FlatAppearance.BorderSize = 1;
                    SearchQtyLessBtn.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);

                    SearchQtyMoreBtn.BackColor = Color.FromArgb(51, 153, 102);
                    SearchQtyMoreBtn.ForeColor = Color.White;
                    SearchQtyMoreBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    SearchQtyMoreBtn.FlatAppearance.BorderSize = 1;
                    SearchQtyMoreBtn.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);

                    // Five background panels are painted after all buttons. Button BackColor is
                    // set explicitly, so the panel colour does not pass through to any button
                    // styled above.
                    panelProducts.BackColor = Color.FromArgb(26, 78, 133);
                    panelSubCategories.BackColor = Color.FromArgb(26, 78, 133);
                    panelCategories.BackColor = Color.FromArgb(26, 78, 133);
                    ActionsPanel.BackColor = Color.FromArgb(26, 78, 133);
                    panelTabTrans.BackColor = Color.FromArgb(26, 78, 133);

                    // Buttons inside the products or actions panels get the smaller grid size for
                    // the layout instead of the 140×110 set above. This only works if pButton is
                    // already parented when the method is called.
                    if (pButton.Parent == panelProducts || pButton.Parent == ActionsPanel)
                    {
                        // The test is inverted compared with the docket buttons: Layout 1 gets
                        // 120×80 and everything else, including Layout 0, gets 130×86.
                        if ((int)SdlCache.ActiveTerminal.Layout == 1)
                            pButton.Size = new System.Drawing.Size(120, 80);
                        else
                            pButton.Size = new System.Drawing.Size(130, 86);
                    }

                    // When more than two selectable types are configured, the cash button widens
                    // to the two-tile width of 285 and the credit card button is hidden, so the
                    // cash button takes over its slot. Nothing here makes the credit card button
                    // visible again when the count is lower, so it stays hidden for the life of
                    // the form once this runs.
                    if (mPosSelectableTypes > 2)
                    {
                        // Worked example: with mPosSelectableTypes at 3, buttonCashHome grows from
                        // the 140×110 set earlier in this branch to 285×110 and the credit card
                        // button is hidden. With 2, the cash button stays 140×110 and the credit
                        // card button keeps its current Visible value.
                        buttonCashHome.Size = new System.Drawing.Size(285, 110);
                        buttonCreditCardHome.Visible = false;
                    }

                    // Only widens the close table button when ExcludeResSystem is set; otherwise
                    // its designer width is left as it is.
                    if (SdlCache.ActiveTerminal.ExcludeResSystem)
                    {
                        // Only the width is set, to 280. Height and position stay as they are, and
                        // without ExcludeResSystem the width may still hold a value from an
                        // earlier call.
                        buttonCloseTable.Width = 280;
                    }

                    // Each branch ends with break, so exactly one theme's styling runs per call
                    // and no values from a later branch are mixed in.
                    break;
                // The white theme uses the same sizes as theme 0 except for the docket and action
                // buttons, which are 125×83 or 118×78. Borders are mostly 0, so the flat buttons
                // have no visible outline on the white panels.
                case 1:  //Brand Theme White Theme (White background)

                    // The white theme uses the same two font sizes as theme 0; only the standard
                    // branch switches to Arial.
                    _Font = new System.Drawing.Font("Franklin Gothic Medium", 12);
                    _FontLarge = new System.Drawing.Font("Franklin Gothic Medium", 14);

                    pButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    // With BorderSize 0 the border colour on the next line is not drawn; it only
                    // shows if the size is changed to something above zero.
                    pButton.FlatAppearance.BorderSize = 0;
                    pButton.FlatAppearance.BorderColor = Color.FromArgb(170, 170, 170);
                    pButton.ForeColor = Color.FromArgb(26, 78, 133);
                    pButton.BackColor = Color.FromArgb(229, 229, 229);
                    // panelPosTab turns white here, and the five panels further down are also set
                    // to white. Every background in this branch is therefore white, which is why
                    // borders are mostly turned off.
                    panelPosTab.BackColor = Color.White;
                    pButton.Size = new System.Drawing.Size(140, 110);
                    _ForeColorTransTab = Color.White;
                    _BackColorTransTab = Color.FromArgb(0, 121, 161);
                    _ForeColorCategory = Color.FromArgb(6, 78, 133);
                    _BackColorCategory = Color.FromArgb(170, 170, 170);
                    _ForeColorSubCategory = Color.FromArgb(6, 78, 133);
                    _BackColorSubCategory = Color.FromArgb(200, 206, 215);
                    _ForeColorProduct = Color.FromArgb(6, 78, 133);
                    // This is the one colour field whose value differs from theme 0: product
                    // buttons get (209, 233, 255) instead of AliceBlue.
                    _BackColorProduct = Color.FromArgb(209, 233, 255);

                    //Overide the colour for following buttons
                    buttonLogOff.BackColor = Color.FromArgb(192, 0, 0);
                    buttonLogOff.ForeColor = Color.White;
                    buttonLogOff.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    // With BorderSize 0 the log off button's border colour is not drawn. The value
                    // is still set, so raising the size makes a (26, 78, 133) outline appear.
                    buttonLogOff.FlatAppearance.BorderSize = 0;
                    buttonLogOff.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);
                    buttonLogOff.Size = new System.Drawing.Size(285, 110);
                    buttonLogOff.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);

                    buttonCashHome.BackColor = Color.FromArgb(229, 229, 229);
                    buttonCashHome.ForeColor = Color.FromArgb(26, 78, 133);
                    buttonCashHome.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonCashHome.FlatAppearance.BorderSize = 0;
                    // The cash button's unused border colour (170, 170, 170) is the same value as
                    // _BackColorCategory. That colour is shared by all the grey-faced home buttons
                    // in this branch.
                    buttonCashHome.FlatAppearance.BorderColor = Color.FromArgb(170, 170, 170);
                    buttonCashHome.Size = new System.Drawing.Size(140, 110);
                    // Only this theme and the standard theme move buttons. Theme 0 keeps the
                    // designer positions, so switching between themes in one session can leave
                    // buttons where the previous theme placed them.
                    buttonCashHome.Location = new System.Drawing.Point(438, 421);
                    buttonCashUp.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);

                    buttonCreditCardHome.BackColor = Color.FromArgb(229, 229, 229);
                    buttonCreditCardHome.ForeColor = Color.FromArgb(26, 78, 133);
                    buttonCreditCardHome.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonCreditCardHome.FlatAppearance.BorderSize = 0;
                    buttonCreditCardHome.FlatAppearance.BorderColor = Color.FromArgb(170, 170, 170);
                    buttonCreditCardHome.Size = new System.Drawing.Size(140, 110);
                    // 583 = 438 + 140 + 5, so the credit card button sits one tile and one gap to
                    // the right of the cash button.
                    buttonCreditCardHome.Location = new System.Drawing.Point(583, 421);
                    // Zero padding matches theme 0; only the standard branch adds 3 pixels.
                    buttonCreditCardHome.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);

                    buttonCashDrawer.BackColor = Color.FromArgb(229, 229, 229);
                    buttonCashDrawer.ForeColor = Color.FromArgb(26, 78, 133);
                    buttonCashDrawer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonCashDrawer.FlatAppearance.BorderSize = 0;
                    buttonCashDrawer.FlatAppearance.BorderColor = Color.FromArgb(170, 170, 170);
                    buttonCashDrawer.Size = new System.Drawing.Size(285, 110);
                    buttonCashDrawer.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);

                    PayoutButton.BackColor = Color.FromArgb(229, 229, 229);
                    PayoutButton.ForeColor = Color.FromArgb(26, 78, 133);
                    PayoutButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    PayoutButton.FlatAppearance.BorderSize = 0;
                    PayoutButton.FlatAppearance.BorderColor = Color.FromArgb(170, 170, 170);
                    PayoutButton.Size = new System.Drawing.Size(140, 110);
                    // 534 = 421 + 110 + 3, so PayoutButton starts one tile height plus 3 pixels
                    // below the cash and credit card row. Its x of 733 is 150 right of the credit
                    // card button's 583, one tile plus 10 pixels.
                    PayoutButton.Location = new System.Drawing.Point(733, 534);
                    PayoutButton.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);

                    // The docket home button is resized but not moved, so its position comes from
                    // the designer even though the buttons around it are placed explicitly.
                    buttonDocketHome.BackColor = Color.FromArgb(229, 229, 229);
                    buttonDocketHome.ForeColor = Color.FromArgb(26, 78, 133);
                    buttonDocketHome.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonDocketHome.FlatAppearance.BorderSize = 0;
                    buttonDocketHome.FlatAppearance.BorderColor = Color.FromArgb(170, 170, 170);
                    buttonDocketHome.Size = new System.Drawing.Size(285, 110);
                    buttonDocketHome.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);

                    // Unlike theme 0, the white theme does not style DateSearchButton,
                    // ClearSearchButton, buttonCharge or the search panel buttons; they keep their
                    // designer colours or the colours from an earlier call.
                    buttonSettings.BackColor = Color.FromArgb(26, 78, 133);
                    buttonSettings.ForeColor = Color.White;
                    buttonSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    // Here the settings and support buttons get a one-pixel border in their own
                    // fill colour. Against the white panelPosTab the edge looks the same as their
                    // fill, but BorderSize is 1 instead of the other themes' 0.
                    buttonSettings.FlatAppearance.BorderSize = 1;
                    buttonSettings.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);

                    Supportbutton.BackColor = Color.FromArgb(26, 78, 133);
                    Supportbutton.ForeColor = Color.White;
                    Supportbutton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    Supportbutton.FlatAppearance.BorderSize = 1;
                    Supportbutton.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);

                    // The docket row buttons get a DarkSlateGray border colour that is not drawn
                    // at BorderSize 0; only their fill and size differ from theme 0.
                    buttonDocket.BackColor = Color.FromArgb(1, 121, 158);
                    buttonDocket.ForeColor = Color.White;
                    buttonDocket.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonDocket.FlatAppearance.BorderSize = 0;
                    buttonDocket.FlatAppearance.BorderColor = Color.DarkSlateGray;
                    // The white theme's docket-row size is 125×83 for Layout 0 and 118×78 for
                    // anything else.
                    if (SdlCache.ActiveTerminal.Layout == 0)
                        buttonDocket.Size = new System.Drawing.Size(125, 83);
                    else
                        buttonDocket.Size = new System.Drawing.Size(118, 78);

                    ProcessLogOffButton.BackColor = Color.FromArgb(1, 121, 158);
                    ProcessLogOffButton.ForeColor = Color.White;
                    ProcessLogOffButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    ProcessLogOffButton.FlatAppearance.BorderSize = 0;
                    ProcessLogOffButton.FlatAppearance.BorderColor = Color.DarkSlateGray;
                    if (SdlCache.ActiveTerminal.Layout == 0)
                        ProcessLogOffButton.Size = new System.Drawing.Size(125, 83);
                    else
                        ProcessLogOffButton.Size = new System.Drawing.Size(118, 78);

                    buttonSendOrder.BackColor = Color.FromArgb(1, 121, 158);
                    buttonSendOrder.ForeColor = Color.White;
                    buttonSendOrder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonSendOrder.FlatAppearance.BorderSize = 0;
                    buttonSendOrder.FlatAppearance.BorderColor = Color.DarkSlateGray;
                    if (SdlCache.ActiveTerminal.Layout == 0)
                        buttonSendOrder.Size = new System.Drawing.Size(125, 83);
                    else
                        buttonSendOrder.Size = new System.Drawing.Size(118, 78);

                    // The four labels get exactly the same colours as in theme 0, so they look the
                    // same whichever flat theme is active.
                    BalanceAmountLabel.BackColor = Color.FromArgb(51, 153, 102);
                    BalanceAmountLabel.ForeColor = Color.White;

                    WaiterLabel.BackColor = Color.FromArgb(51, 153, 102);
                    WaiterLabel.ForeColor = Color.White;

                    labelOpenTable.BackColor = Color.FromArgb(51, 153, 102);
                    labelOpenTable.ForeColor = Color.White;

                    searchPanelLabel.BackColor = Color.FromArgb(51, 153, 102);
                    searchPanelLabel.ForeColor = Color.White;

                    // The paging buttons keep a one-pixel border, but in White, which matches the
                    // white panels; only the green fill marks the edge.
                    buttonMoreProducts.BackColor = Color.FromArgb(51, 153, 102);
                    buttonMoreProducts.ForeColor = Color.White;
                    buttonMoreProducts.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonMoreProducts.FlatAppearance.BorderSize = 1;
                    buttonMoreProducts.FlatAppearance.BorderColor = Color.White;

                    buttonMoreSubCategories.BackColor = Color.FromArgb(51, 153, 102);
                    buttonMoreSubCategories.ForeColor = Color.White;
                    buttonMoreSubCategories.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonMoreSubCategories.FlatAppearance.BorderSize = 1;
                    buttonMoreSubCategories.FlatAppearance.BorderColor = Color.White;

                    buttonMoreCategories.BackColor = Color.FromArgb(51, 153, 102);
                    buttonMoreCategories.ForeColor = Color.White;
                    buttonMoreCategories.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonMoreCategories.FlatAppearance.BorderSize = 1;
                    buttonMoreCategories.FlatAppearance.BorderColor = Color.White;

                    // buttonBack uses a White border here instead of theme 0's (26, 78, 133),
                    // which matches the white background.
                    buttonBack.BackColor = Color.FromArgb(192, 0, 0);
                    buttonBack.ForeColor = Color.White;
                    buttonBack.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonBack.FlatAppearance.BorderSize = 1;
                    buttonBack.FlatAppearance.BorderColor = Color.White;

                    // All five panels are white, so the white borders set on the paging and back
                    // buttons blend in with the panel behind them.
                    panelProducts.BackColor = Color.White;
                    panelSubCategories.BackColor = Color.White;
                    panelCategories.BackColor = Color.White;
                    ActionsPanel.BackColor = Color.White;
                    panelTabTrans.BackColor = Color.White;

                    // Action buttons and product buttons have separate branches here because their
                    // Layout 1 sizes differ (118×78 and 120×80), while both use 125×83 otherwise.
                    // Buttons in any other parent keep 140×110.
                    if (pButton.Parent == ActionsPanel)
                    {
                        // Worked example for an action button: Layout 1 gives 118×78 and Layout 0
                        // gives 125×83. Layout 2 also gives 125×83, while buttonDocket with Layout
                        // 2 gets 118×78 because its check tests Layout against 0.
                        if ((int)SdlCache.ActiveTerminal.Layout == 1)
                            pButton.Size = new System.Drawing.Size(118, 78);
                        else
                            pButton.Size = new System.Drawing.Size(125, 83);
                    }
                    else if (pButton.Parent == panelProducts)
                    {
                        // Product buttons with Layout 1 are 120×80, two pixels wider and taller
                        // than action buttons in the same layout. With any other Layout, both
                        // become 125×83.
                        if ((int)SdlCache.ActiveTerminal.Layout == 1)
                            pButton.Size = new System.Drawing.Size(120, 80);
                        else
                            pButton.Size = new System.Drawing.Size(125, 83);
                    }

                    // The check is the same as in theme 0, with the cash button widened to this
                    // branch's 285 width; it runs after the cash button's Location is set, so the
                    // button grows rightwards from x 438.
                    if (mPosSelectableTypes > 2)
                    {
                        buttonCashHome.Size = new System.Drawing.Size(285, 110);
                        buttonCreditCardHome.Visible = false;
                    }

                    if (SdlCache.ActiveTerminal.ExcludeResSystem)
                    {
                        buttonCloseTable.Width = 280;
                    }

                    // The standard branch below handles every PosTheme other than 0 and 1, so an
                    // unexpected theme number still produces a fully styled screen.
                    break;
                // Standard theme: system-style buttons that are 4 pixels larger in each direction
                // (144×114, and 289 = 2 × 144 + 1 for wide buttons), with 3 pixel padding.
                default:  //Standard Windows Theme

                    // This branch switches both fonts to Arial at the same 12 and 14 point sizes
                    // used by the flat themes.
                    _Font = new System.Drawing.Font("Arial", 12);
                    _FontLarge = new System.Drawing.Font("Arial", 14);

                    // With FlatStyle.Standard the FlatAppearance settings below have no visible
                    // effect, but they are kept so the values are already in place if a button is
                    // switched to Flat.
                    pButton.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                    pButton.FlatAppearance.BorderSize = 1;
                    pButton.FlatAppearance.BorderColor = Color.Silver;
                    // Uses the form's _ForeColor and _BackColor fields, so buttons get whatever
                    // those fields hold when this runs.
                    pButton.ForeColor = _ForeColor;
                    pButton.BackColor = _BackColor;
                    // panelPosTab keeps the (26, 78, 133) band of theme 0 even though the buttons
                    // here use the standard style.
                    panelPosTab.BackColor = Color.FromArgb(26, 78, 133);
                    // 144×114 is only the default here. A button inside panelProducts or
                    // ActionsPanel is shrunk below to the same 130×86 or 120×80 used by theme 0.
                    pButton.Size = new System.Drawing.Size(144, 114);
                    // The standard palette differs from both flat themes. Category and subcategory
                    // text is black and product text is white on (0, 153, 153), the fill
                    // PayoutButton also gets below.
                    _ForeColorTransTab = Color.Black; 
                    _BackColorTransTab = Color.FromArgb(0, 176, 240);
                    _ForeColorCategory = Color.Black;
                    _BackColorCategory = Color.FromArgb(166, 166, 166);
                    _ForeColorSubCategory = Color.Black;
                    _BackColorSubCategory = Color.FromArgb(196, 189, 151);
                    _ForeColorProduct = Color.White;
                    _BackColorProduct = Color.FromArgb(0, 153, 153);

                    //Overide the colour for following buttons
                    buttonLogOff.BackColor = Color.Silver;
                    // buttonLogOff gets no BorderColor in this branch, so it keeps the value from
                    // an earlier flat-theme call, or from the designer if none has run.
                    buttonLogOff.ForeColor = Color.Black;
                    buttonLogOff.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                    buttonLogOff.FlatAppearance.BorderSize = 1;
                    buttonLogOff.Size = new System.Drawing.Size(289, 114);
                    // Every fixed home button in this branch gets 3 pixels of padding on all
                    // sides, which brings its text 3 pixels in from each edge compared with the
                    // flat themes.
                    buttonLogOff.Padding = new System.Windows.Forms.Padding(3, 3, 3, 3);

                    // SystemColors.Highlight follows the Windows highlight colour setting, so
                    // unlike the fixed RGB fills elsewhere, these buttons change colour with the
                    // machine's system colours.
                    buttonCashHome.BackColor = SystemColors.Highlight;
                    buttonCashHome.ForeColor = Color.White;
                    buttonCashHome.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                    buttonCashHome.FlatAppearance.BorderSize = 1;
                    buttonCashHome.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);
                    buttonCashHome.Size = new System.Drawing.Size(144, 114);
                    buttonCashUp.Padding = new System.Windows.Forms.Padding(3, 3, 3, 3);

                    buttonCreditCardHome.BackColor = SystemColors.Highlight;
                    buttonCreditCardHome.ForeColor = Color.White;
                    buttonCreditCardHome.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                    buttonCreditCardHome.FlatAppearance.BorderSize = 1;
                    buttonCreditCardHome.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);
                    buttonCreditCardHome.Size = new System.Drawing.Size(144, 114);
                    // The credit card button is moved to x 583, but buttonCashHome is not moved in
                    // this branch. If the cash button is still at 438 from a theme 1 call, its 144
                    // width ends at 582 and leaves a 1 pixel gap.
                    buttonCreditCardHome.Location = new System.Drawing.Point(583, 421);
                    buttonCreditCardHome.Padding = new System.Windows.Forms.Padding(3, 3, 3, 3);

                    buttonCashDrawer.BackColor = SystemColors.Highlight;
                    buttonCashDrawer.ForeColor = Color.White;
                    buttonCashDrawer.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                    buttonCashDrawer.FlatAppearance.BorderSize = 1;
                    buttonCashDrawer.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);
                    buttonCashDrawer.Size = new System.Drawing.Size(289, 114);
                    buttonCashDrawer.Padding = new System.Windows.Forms.Padding(3, 3, 3, 3);

                    // The payout button's fill is the same value as _BackColorProduct set above,
                    // so it shares the product tiles' colour.
                    PayoutButton.BackColor = Color.FromArgb(0, 153, 153); ;
                    PayoutButton.ForeColor = Color.White;
                    PayoutButton.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                    PayoutButton.FlatAppearance.BorderSize = 1;
                    PayoutButton.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);
                    PayoutButton.Size = new System.Drawing.Size(144, 114);
                    // This x position is 732, one pixel left of the 733 used in the white theme.
                    PayoutButton.Location = new System.Drawing.Point(732, 534);
                    PayoutButton.Padding = new System.Windows.Forms.Padding(3, 3, 3, 3);

                    // The docket home button is wide (289), like log off and the cash drawer, so
                    // three home buttons span two tiles in this theme.
                    buttonDocketHome.BackColor = SystemColors.Highlight;
                    buttonDocketHome.ForeColor = Color.White;
                    buttonDocketHome.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                    buttonDocketHome.FlatAppearance.BorderSize = 1;
                    buttonDocketHome.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);
                    buttonDocketHome.Size = new System.Drawing.Size(289, 114);
                    buttonDocketHome.Padding = new System.Windows.Forms.Padding(3, 3, 3, 3);

                    // The date and clear search buttons take the system highlight colour like the
                    // home buttons, but still keep their designer size.
                    DateSearchButton.BackColor = SystemColors.Highlight;
                    DateSearchButton.ForeColor = Color.White;
                    DateSearchButton.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                    DateSearchButton.FlatAppearance.BorderSize = 1;
                    DateSearchButton.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);

                    ClearSearchButton.BackColor = SystemColors.Highlight;
                    ClearSearchButton.ForeColor = Color.White;
                    ClearSearchButton.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                    ClearSearchButton.FlatAppearance.BorderSize = 1;
                    ClearSearchButton.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);

                    buttonSettings.BackColor = Color.FromArgb(26, 78, 133);
                    buttonSettings.ForeColor = Color.White;
                    // Settings and support stay flat in this theme, so they match the flat header
                    // band even though the other buttons use the standard style.
                    buttonSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    buttonSettings.FlatAppearance.BorderSize = 0;

                    Supportbutton.BackColor = Color.FromArgb(26, 78, 133);
                    Supportbutton.ForeColor = Color.White;
                    Supportbutton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    Supportbutton.FlatAppearance.BorderSize = 0;

                    // The docket row uses (0, 52, 102) with the standard style. Its Layout-based
                    // sizes are the same as theme 0's, not enlarged like the other tiles in this
                    // branch.
                    buttonDocket.BackColor = Color.FromArgb(0, 52, 102);
                    buttonDocket.ForeColor = Color.White;
                    buttonDocket.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                    buttonDocket.FlatAppearance.BorderSize = 1;
                    buttonDocket.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);

                    if (SdlCache.ActiveTerminal.Layout == 0)
                        buttonDocket.Size = new System.Drawing.Size(130, 86);
                    else
                        buttonDocket.Size = new System.Drawing.Size(120, 80);

                    ProcessLogOffButton.BackColor = Color.FromArgb(0, 52, 102);
                    ProcessLogOffButton.ForeColor = Color.White;
                    ProcessLogOffButton.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                    ProcessLogOffButton.FlatAppearance.BorderSize = 1;
                    ProcessLogOffButton.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);
                    if (SdlCache.ActiveTerminal.Layout == 0)
                        ProcessLogOffButton.Size = new System.Drawing.Size(130, 86);
                    else
                        ProcessLogOffButton.Size = new System.Drawing.Size(120, 80);

                    buttonSendOrder.BackColor = Color.FromArgb(0, 52, 102);
                    buttonSendOrder.ForeColor = Color.White;
                    buttonSendOrder.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                    buttonSendOrder.FlatAppearance.BorderSize = 1;
                    buttonSendOrder.FlatAppearance.BorderColor = Color.FromArgb(26, 78, 133);
                    if (SdlCache.ActiveTerminal.Layout == 0)
                        buttonSendOrder.Size = new System.Drawing.Size(130, 86);
                    else
                        buttonSendOrder.Size = new System.Drawing.Size(120, 80);

                    // Only the balance label is green here, (0, 128, 2); the waiter, open table
                    // and search labels turn black.
                    BalanceAmountLabel.BackColor = Color.FromArgb(0, 128, 2);
                    BalanceAmountLabel.ForeColor = Color.White;

                    WaiterLabel.BackColor = Color.Black;
                    WaiterLabel.ForeColor = Color.White;

                    labelOpenTable.BackColor = Color.Black;
                    labelOpenTable.ForeColor = Color.White;

                    searchPanelLabel.BackColor = Color.Black;
                    searchPanelLabel.ForeColor = Color.White;

                    // The paging buttons get no BorderColor in this branch, and with the standard
                    // style their border is drawn by the system.
                    buttonMoreProducts.BackColor = Color.FromArgb(1, 52, 99);
                    buttonMoreProducts.ForeColor = Color.White;
                    buttonMoreProducts.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                    buttonMoreProducts.FlatAppearance.BorderSize = 1;

                    buttonMoreSubCategories.BackColor = Color.FromArgb(1, 52, 99);
                    buttonMoreSubCategories.ForeColor = Color.White;
                    buttonMoreSubCategories.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                    buttonMoreSubCategories.FlatAppearance.BorderSize = 1;

                    buttonMoreCategories.BackColor = Color.FromArgb(1, 52, 99);
                    buttonMoreCategories.ForeColor = Color.White;
                    buttonMoreCategories.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                    buttonMoreCategories.FlatAppearance.BorderSize = 1;

                    // buttonBack keeps the same red fill as the flat themes; only its style
                    // changes to Standard.
                    buttonBack.BackColor = Color.FromArgb(192, 0, 0);
                    buttonBack.ForeColor = Color.White;
                    buttonBack.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                    buttonBack.FlatAppearance.BorderSize = 1;

                    // The five panels return to (26, 78, 133), so switching from the white theme
                    // to this one repaints every background.
                    panelProducts.BackColor = Color.FromArgb(26, 78, 133);
                    panelSubCategories.BackColor = Color.FromArgb(26, 78, 133);
                    panelCategories.BackColor = Color.FromArgb(26, 78, 133);
                    ActionsPanel.BackColor = Color.FromArgb(26, 78, 133);
                    panelTabTrans.BackColor = Color.FromArgb(26, 78, 133);

                    // This is the same size rule as theme 0. A button in panelProducts or
                    // ActionsPanel becomes 130×86, or 120×80 when Layout is 1, instead of this
                    // branch's larger 144×114 tile.
                    if (pButton.Parent == panelProducts || pButton.Parent == ActionsPanel)
                    {
                        if ((int)SdlCache.ActiveTerminal.Layout == 1)
                            pButton.Size = new System.Drawing.Size(120, 80);
                        else
                            pButton.Size = new System.Drawing.Size(130, 86);
                    }

                    if (mPosSelectableTypes > 2)
                    {
                        // The wide cash button uses this theme's two-tile width of 289, matching
                        // the other wide buttons.
                        buttonCashHome.Size = new System.Drawing.Size(289, 114);
                        buttonCreditCardHome.Visible = false;
                    }

                    if (SdlCache.ActiveTerminal.ExcludeResSystem)
                    {
                        // 288 here compared with 280 in the flat themes, to allow for the larger
                        // tiles of this theme.
                        buttonCloseTable.Width = 288;
                    }

                    // After this break, every shared control has been styled again. Controls this
                    // branch leaves out, such as buttonCharge and the search panel buttons, keep
                    // the values from the previous call.
                    break;
            }
        }

        #endregion Support function(s)
    }
}
