/*
 * Declares document loading states, valued 0 to 4 in listed order.
 */
namespace HTMLDocs {
    public enum ReadyState { Uninitialized, Loading, Loaded, Interactive, Complete };
}
