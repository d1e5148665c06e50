/*
 * Declares a text-search contract with direction, whole-word and case options.
 */
namespace HTMLDocs {
    public interface SearchableBrowser {
        bool Search(string text, bool forward, bool matchWholeWord, bool matchCase);
    }
}
