// Stand-in for Acr.UserDialogs.ActionSheetConfig: the title, the options (text and action) and the
// cancel button of an action sheet, set fluently.
using System;
using System.Collections.Generic;

namespace Acr.UserDialogs
{
    public class ActionSheetConfig
    {
        public string Title { get; private set; }

        public string CancelText { get; private set; }

        public Action CancelAction { get; private set; }

        public bool UseBottomSheet { get; private set; }

        public List<(string Text, Action Action)> Options { get; } = new List<(string Text, Action Action)>();

        public ActionSheetConfig SetTitle(string title)
        {
            Title = title;
            return this;
        }

        /// <summary>
        /// The icon argument is dropped in this stub, unlike Acr.UserDialogs, which keeps it with
        /// the cancel option.
        /// </summary>
        public ActionSheetConfig SetCancel(string text, Action action, string icon)
        {
            CancelText = text;
            CancelAction = action;
            return this;
        }

        public ActionSheetConfig SetUseBottomSheet(bool useBottomSheet)
        {
            UseBottomSheet = useBottomSheet;
            return this;
        }

        public ActionSheetConfig Add(string text, Action action, string icon = null)
        {
            Options.Add((text, action));
            return this;
        }
    }
}
