/*
 * Integer-backed dialog modes: web view zero, fast app switch share one.
 */
namespace NativeDialogModes {
    public enum eModes : int {
        WEBVIEW_DIALOG_MODE = 0,
        FAST_APP_SWITCH_SHARE_DIALOG = 1,
    }
}
