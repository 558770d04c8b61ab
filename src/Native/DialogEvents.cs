/*
 * The events a dialog raises around applying and cancelling: handlers of the first kind can veto
 * by setting the holder visible, handlers of the second are told the dialog's values moved.
 */
using App.Codegen;

namespace Native {
    public delegate void CancelEventHandler(VisibilityHolder e);

    public delegate void ViewEventHandler(ControlHolder e);
}
