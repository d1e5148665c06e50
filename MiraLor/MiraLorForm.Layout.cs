/*
 * Lays out the form's panels and action buttons for the active terminal's layout, read from
 * JalvaVel.SdlCache.ActiveTerminal.Layout. UITouchLandscape puts the actions panel at the top
 * right with 130x89 buttons in three rows of four; every other layout puts it at the bottom left
 * with 120x80 buttons in a different row order. Most button positions are chained from the
 * previous button's Right or Bottom, so the sizes have to be set before the positions and the
 * lines must stay in order.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MiraLor {
    public partial class MiraLorForm {

        private void loadLayout() {
            // The waiter label is visible only for the portrait touch layout.
            WaiterLabel.Visible = JalvaVel.SdlCache.ActiveTerminal.Layout == JalvaVel.TerminalLayoutEnum.UITouchPortrait;
            if (JalvaVel.SdlCache.ActiveTerminal.Layout == JalvaVel.TerminalLayoutEnum.UITouchLandscape) {
                foreach (Control control in ActionsPanel.Controls) {
                    control.Size = new Size(130, 89);
                    // Looks up this control's saved location in mOriginalButtons by control name.
                    // Controls without a matching entry keep their current location.
                    var savedLocation = (from a in
                                    mOriginalButtons
                                 where a.Key == control.Name
                                 select a).FirstOrDefault();
                    if (savedLocation.Key != null) {
                        control.Location = savedLocation.Value;
                    }
                }
                ActionsPanel.Location = new Point(490, 12);
                ActionsPanel.Width = 534;

                panelCategories.Location = new Point(495, 280);
                panelCategories.Height = 80;
                panelSubCategories.Location = new Point(495, 360);
                panelProducts.Size = new Size(1030, 240);
                panelProducts.Location = new Point(12, 526);
                buttonBack.Location = new Point(887, 686);
                // Places the separator directly left of Back with a 125 gap, which matches the
                // width set on the next line. For example, Back at X 887 puts the separator at X
                // 762.
                SeparatorButton.Location = new Point(buttonBack.Left - 125, buttonBack.Location.Y);
                buttonMoreProducts.Size = buttonBack.Size = SeparatorButton.Size = new Size(125, 80);

                // Each row chains from the 130x89 sizes set in the loop above. Starting at X 4,
                // the columns land at 4, 134, 264 and 394, and the rows at Y 0, 89 and 178.
                buttonRepeat.Location = new Point(4, 0);
                buttonCash.Location = new Point(buttonRepeat.Right, buttonRepeat.Location.Y);
                buttonAddTip.Location = new Point(buttonCash.Right, buttonRepeat.Location.Y);
                buttonVoid.Location = new Point(buttonAddTip.Right, buttonRepeat.Location.Y);
                buttonChangeQty.Location = new Point(buttonRepeat.Left, buttonRepeat.Bottom);
                buttonCreditCard.Location = new Point(buttonChangeQty.Right, buttonChangeQty.Location.Y);
                buttonCheque.Location = new Point(buttonCreditCard.Right, buttonChangeQty.Location.Y);
                buttonDiscount.Location = new Point(buttonCheque.Right, buttonChangeQty.Location.Y);
                buttonSendOrder.Location = new Point(buttonRepeat.Left, buttonChangeQty.Bottom);
                ProcessLogOffButton.Location = new Point(buttonSendOrder.Right, buttonSendOrder.Location.Y);
                buttonDocket.Location = new Point(ProcessLogOffButton.Right, buttonSendOrder.Location.Y);
                buttonSplitTable.Location = new Point(buttonDocket.Right, buttonSendOrder.Location.Y);
            } else {
                // Any layout other than landscape touch, portrait included, takes this branch.
                ActionsPanel.Location = new Point(6, 526);
                ActionsPanel.Width = 491;

                panelSubCategories.Location = new Point(495, 206);
                panelCategories.Height = 160;
                panelCategories.Location = new Point(495, 46);
                panelProducts.Size = new Size(546, 398);

                panelProducts.Location = new Point(495, 366);
                // This is anchored to the bottom-right of panelCategories, so it has to follow the
                // Height and Location set just above.
                buttonMoreCategories.Location = new Point(panelCategories.Right - 156, panelCategories.Bottom - 80);
                // Back is moved 2 pixels left of wherever it currently is rather than to a fixed
                // point, so its final position depends on its position before this call.
                buttonBack.Location = new Point(buttonBack.Location.X - 2, buttonBack.Location.Y);
                SeparatorButton.Location = new Point(buttonBack.Left - 130, buttonBack.Location.Y);
                buttonMoreProducts.Size = buttonBack.Size = SeparatorButton.Size = new Size(130, 80);

                // The buttons must be resized before the chained placement below. At 120 wide from
                // X 4, the columns fall at 4, 124, 244 and 364, and the rows at Y 0, 80 and 160.
                foreach (Control control in ActionsPanel.Controls) {
                    control.Size = new System.Drawing.Size(120, 80);
                }

                buttonSendOrder.Location = new Point(4, 0);
                ProcessLogOffButton.Location = new Point(buttonSendOrder.Right, buttonSendOrder.Location.Y);
                buttonDocket.Location = new Point(ProcessLogOffButton.Right, buttonSendOrder.Location.Y);
                buttonVoid.Location = new Point(buttonDocket.Right, buttonSendOrder.Location.Y);

                buttonRepeat.Location = new Point(buttonSendOrder.Left, buttonSendOrder.Bottom);
                buttonChangeQty.Location = new Point(buttonRepeat.Right, buttonRepeat.Location.Y);
                buttonDiscount.Location = new Point(buttonChangeQty.Right, buttonRepeat.Location.Y);
                buttonSplitTable.Location = new Point(buttonDiscount.Right, buttonRepeat.Location.Y);

                buttonAddTip.Location = new Point(buttonSendOrder.Left, buttonRepeat.Bottom);
                buttonCash.Location = new Point(buttonAddTip.Right, buttonAddTip.Location.Y);
                buttonCreditCard.Location = new Point(buttonCash.Right, buttonAddTip.Location.Y);
                buttonCheque.Location = new Point(buttonCreditCard.Right, buttonAddTip.Location.Y);
            }
        }
    }
}
