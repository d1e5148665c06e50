/*
 * Lists what a selection can hold: text, a control, or nothing.
 */
namespace HTMLDocs {
    public enum SelectionType { Text, Control, None };
}
