/*
 * Keeps a queue of popup messages ordered by priority and shows only the highest one through a
 * view handler. Every Push* overload builds a title, message, button labels and actions,
 * optionally passed through the translation callback, and hands them to PushMessage. PushMessage
 * gives each message a fresh id, then either replaces the entry with the same priority level or
 * inserts it in descending order, and finally calls CheckNeedToUpdateMessageView. That method
 * compares the id at the head of the list with currentPopupId and tells the view to show, clear or
 * keep its popup. UpdateMessage and both RemoveMessage methods edit the same list, so there is at
 * most one entry per priority level.
 */
using System;
using System.Collections.Generic;

namespace FENRIREX
{
    public class TSPopupManager
    {
        /// <summary>
        /// Both constructors hand the manager to the view handler through SetManager. The handler
        /// is then told which message to show, clear or refresh.
        /// </summary>
        private TSPopupViewHandler viewHandler;
        /// <summary>
        /// Sorted from highest to lowest priorityLevel, with at most one entry per level. Index 0
        /// is the message the view should display.
        /// </summary>
        private List<TSPopupMessageData> priorityDataList = new List<TSPopupMessageData>();
        /// <summary>
        /// Default keys for the Ok and Cancel labels. The four-argument constructor replaces them
        /// only with non-empty keys.
        /// </summary>
        private string okTranslationKey = "Ok";
        private string cancelTranslationKey = "Cancel";
        /// <summary>
        /// Null when the one-argument constructor is used. GetTranslation then returns keys
        /// unchanged, so the *Localized methods display the raw keys.
        /// </summary>
        private Func<string, string> onTranslationCallBack;

        /// <summary>
        /// Holds the last id handed out. NextPopupIdCounter increments it before use, so the first
        /// id is 1.
        /// </summary>
        private int popupIdCounter = 0;
        /// <summary>
        /// -1 means no popup is shown. NextPopupIdCounter never returns -1, so this sentinel cannot
        /// match a real id.
        /// </summary>
        private int currentPopupId = -1;

        public TSPopupManager(TSPopupViewHandler viewHandler)
        {
            this.viewHandler = viewHandler;
            viewHandler.SetManager(this);
        }

        /// <summary>
        /// Null or empty keys keep the defaults "Ok" and "Cancel". Those defaults still go through
        /// onTranslationCallBack like any other key.
        /// </summary>
        public TSPopupManager(TSPopupViewHandler viewHandler, string okTranslationKey, string cancelTranslationKey, Func<string, string> onTranslationCallBack)
        {
            this.viewHandler = viewHandler;
            this.onTranslationCallBack = onTranslationCallBack;

            if (!string.IsNullOrEmpty(okTranslationKey))
                this.okTranslationKey = okTranslationKey;

            if (!string.IsNullOrEmpty(cancelTranslationKey))
                this.cancelTranslationKey = cancelTranslationKey;

            viewHandler.SetManager(this);
        }

        public bool IsShowingPopup()
        {
            return currentPopupId != -1;
        }

        /// <summary>
        /// Passes the controller button index straight to the view handler; the manager keeps no
        /// button state of its own.
        /// </summary>
        public void ControllerButtonPressed(int buttonNumber)
        {
            viewHandler.ButtonPressed(buttonNumber);
        }

        public void PushMessage(Enum priorityEnum, string title, string message)
        {
            PushMessage(priorityEnum, title, message, false, null, null);
        }

        public void PushMessageLocalized(Enum priorityEnum, string titleKey, string messageKey)
        {
            PushMessage(priorityEnum, GetTranslation(titleKey), GetTranslation(messageKey), false, null, null);
        }

        /// <summary>
        /// Even in this non-localized overload the button label comes from the Ok key through
        /// GetTranslation; only the title and message are used as given.
        /// </summary>
        public void PushOkeButtonMessage(Enum priorityEnum, string title, string message, Action okButtonAction)
        {
            string[] buttonTexts = { GetTranslation(okTranslationKey) };
            Action[] buttonActions = { okButtonAction };

            PushMessage(priorityEnum, title, message, false, buttonTexts, buttonActions);
        }

        public void PushOkeButtonMessageLocalized(Enum priorityEnum, string titleKey, string messageKey, Action okButtonAction)
        {
            string[] buttonTexts = { GetTranslation(okTranslationKey) };
            Action[] buttonActions = { okButtonAction };

            PushMessage(priorityEnum, GetTranslation(titleKey), GetTranslation(messageKey), false, buttonTexts, buttonActions);
        }

        /// <summary>
        /// Ok goes in slot 0 and Cancel in slot 1 of both arrays, so each label sits at the same
        /// index as its action.
        /// </summary>
        public void PushOkAndCancelButtonsMessage(Enum priorityEnum, string title, string message, Action okButtonAction, Action cancelButtonAction)
        {
            string[] buttonTexts = { GetTranslation(okTranslationKey), GetTranslation(cancelTranslationKey) };
            Action[] buttonActions = { okButtonAction, cancelButtonAction };

            PushMessage(priorityEnum, title, message, false, buttonTexts, buttonActions);
        }

        public void PushOkAndCancelButtonsMessageLocalized(Enum priorityEnum, string titleKey, string messageKey, Action okButtonAction, Action cancelButtonAction)
        {
            string[] buttonTexts = { GetTranslation(okTranslationKey), GetTranslation(cancelTranslationKey) };
            Action[] buttonActions = { okButtonAction, cancelButtonAction };

            PushMessage(priorityEnum, GetTranslation(titleKey), GetTranslation(messageKey), false, buttonTexts, buttonActions);
        }

        public void PushSingleButtonMessage(Enum priorityEnum, string title, string message, string buttonText, Action buttonAction)
        {
            string[] buttonTexts = { buttonText };
            Action[] buttonActions = { buttonAction };

            PushMessage(priorityEnum, title, message, false, buttonTexts, buttonActions);
        }

        public void PushSingleButtonMessageLocalized(Enum priorityEnum, string titleKey, string messageKey, string buttonTextKey, Action buttonAction)
        {
            string[] buttonTexts = { GetTranslation(buttonTextKey) };
            Action[] buttonActions = { buttonAction };

            PushMessage(priorityEnum, GetTranslation(titleKey), GetTranslation(messageKey), false, buttonTexts, buttonActions);
        }

        public void PushDoubleButtonsMessage(Enum priorityEnum, string title, string message, string firstButtonText, string secondButtonText, Action firstButtonAction, Action secondButtonAction)
        {
            string[] buttonTexts = { firstButtonText, secondButtonText };
            Action[] buttonActions = { firstButtonAction, secondButtonAction };

            PushMessage(priorityEnum, title, message, false, buttonTexts, buttonActions);
        }

        public void PushDoubleButtonsMessageLocalized(Enum priorityEnum, string titleKey, string messageKey, string firstButtonTextKey, string secondButtonTextKey, Action firstButtonAction, Action secondButtonAction)
        {
            string[] buttonTexts = { GetTranslation(firstButtonTextKey), GetTranslation(secondButtonTextKey) };
            Action[] buttonActions = { firstButtonAction, secondButtonAction };

            PushMessage(priorityEnum, GetTranslation(titleKey), GetTranslation(messageKey), false, buttonTexts, buttonActions);
        }

        /// <summary>
        /// Both arrays are stored as given, with no copy and no length check, so the caller decides
        /// how labels and actions line up.
        /// </summary>
        public void PushMultipleButtonsMessage(Enum priorityEnum, string title, string message, string[] buttonTexts, Action[] buttonActions)
        {
            PushMessage(priorityEnum, title, message, false, buttonTexts, buttonActions);
        }

        public void PushMultipleButtonsMessageLocalized(Enum priorityEnum, string titleKey, string messageKey, string[] buttonTextKeys, Action[] buttonActions)
        {
            // buttonTextKeys must not be null because its Length is read; an empty array gives an
            // empty label array.
            string[] buttonTexts = new string[buttonTextKeys.Length];

            for (int i = 0; i < buttonTextKeys.Length; i++)
            {
                buttonTexts[i] = GetTranslation(buttonTextKeys[i]);
            }

            PushMessage(priorityEnum, GetTranslation(titleKey), GetTranslation(messageKey), false, buttonTexts, buttonActions);
        }

        public void PushLoadingSpinnerMessage(Enum priorityEnum, string title)
        {
            // The message is null and no buttons are passed, so the spinner flag and the title are
            // the only content.
            PushMessage(priorityEnum, title, null, true, null, null);
        }

        public void PushLoadingSpinnerMessageLocalized(Enum priorityEnum, string titleKey)
        {
            PushMessage(priorityEnum, GetTranslation(titleKey), null, true, null, null);
        }

        public void PushLoadingSpinnerMessage(Enum priorityEnum, string title, string message)
        {
            PushMessage(priorityEnum, title, message, true, null, null);
        }

        public void PushLoadingSpinnerMessageLocalized(Enum priorityEnum, string titleKey, string messageKey)
        {
            PushMessage(priorityEnum, GetTranslation(titleKey), GetTranslation(messageKey), true, null, null);
        }

        // ---------------------------------
        // ---------- GENERIC METHODS ----------

        public void PushMessage(Enum priorityEnum, string title, string message, bool showLoadingSpinner, string[] buttonTexts, Action[] buttonActions)
        {
            // A new id is taken even when an existing level is overwritten. The head entry then
            // carries a new id, and CheckNeedToUpdateMessageView sends the new content to the
            // view.
            int popupId = NextPopupIdCounter();
            // The priority is the enum's numeric value, so values of different enum types share
            // one scale: a value of 10 sorts above 3 whatever the enum type.
            int priorityLevel = ConverEnumToInt(priorityEnum);
            TSPopupMessageData newMessageData = new TSPopupMessageData(popupId, priorityLevel, title, message, buttonTexts, buttonActions, showLoadingSpinner);

            // Check if already in the list, to overwrite the existing data
            int priorityListCounter = priorityDataList.Count;
            // An equal level replaces the old entry in place instead of stacking. For example,
            // pushing level 2 twice keeps only the second message, at the same position.
            for (int i = 0; i < priorityListCounter; i++)
            {
                if (priorityDataList[i].priorityLevel == priorityLevel)
                {
                    priorityDataList[i] = newMessageData;
                    CheckNeedToUpdateMessageView();
                    return;
                }
            }

            // Add it in the right place (ordered DESCENDING), with insertion
            AddPopupMessageDescendingToPriorityList(priorityDataList, newMessageData);

            CheckNeedToUpdateMessageView();
        }

        /// <summary>
        /// Changes only the text of the entry with that level and keeps its id, so the popup is not
        /// rebuilt. Nothing happens if no entry has that level.
        /// </summary>
        public void UpdateMessage(Enum priorityEnum, string message)
        {
            int priorityLevel = ConverEnumToInt(priorityEnum);

            // Find the priority in the list and update the message
            int priorityListCounter = priorityDataList.Count;
            for (int i = 0; i < priorityListCounter; i++)
            {
                if (priorityDataList[i].priorityLevel == priorityLevel)
                {
                    priorityDataList[i].message = message;
                    // The view hears about the change only if this entry is the one on screen. A
                    // lower entry just keeps the new text until it reaches the head.
                    UpdateMessageTextOnView(priorityDataList[i].priorityLevel);
                    return;
                }
            }
        }

        public void UpdateMessageLocalized(Enum priorityEnum, string messageKey)
        {
            UpdateMessage(priorityEnum, GetTranslation(messageKey));
        }

        /// <summary>
        /// Removing the head makes the next highest entry appear. Removing any other entry leaves
        /// the view alone because the head's id is unchanged.
        /// </summary>
        public void RemoveMessage(Enum priorityEnum)
        {
            int priorityLevel = ConverEnumToInt(priorityEnum);

            // Find the priority in the list and remove it (if found)
            int priorityListCounter = priorityDataList.Count;
            for (int i = 0; i < priorityListCounter; i++)
            {
                if (priorityDataList[i].priorityLevel == priorityLevel)
                {
                    // Returning straight after RemoveAt keeps the loop from running on with a
                    // count that is now one too large.
                    priorityDataList.RemoveAt(i);
                    CheckNeedToUpdateMessageView();
                    return;
                }
            }
        }

        /// <summary>
        /// Matches by popup id rather than by level, so an entry replaced by a newer push at the
        /// same level, which has a new id, is no longer found.
        /// </summary>
        internal void RemoveMessage(int popupId)
        {
            int priorityListCounter = priorityDataList.Count;
            for (int i = 0; i < priorityListCounter; i++)
            {
                if (priorityDataList[i].popupId == popupId)
                {
                    priorityDataList.RemoveAt(i);
                    CheckNeedToUpdateMessageView();
                    return;
                }
            }
        }

        // ---------------------------------
        // ---------- METHODS ----------

        private void CheckNeedToUpdateMessageView()
        {
            int listCounter = priorityDataList.Count;

            // No popup is being shown and it doesn't have any message to show
            if (listCounter == 0 && currentPopupId == -1)
            {
                return;
            }
            else if (listCounter == 0 && currentPopupId != -1) // No message left to show BUT we still have a popup to be removed
            {
                // With the list empty the popup is cleared and the sentinel restored, so the next
                // push is seen as a new popup and displayed.
                currentPopupId = -1;
                viewHandler.ResetPopupMessageData();
                return;
            }

            // The list is non-empty here and sorted descending, so index 0 holds the highest
            // priority.
            TSPopupMessageData topPriorityMessage = priorityDataList[0];

            // The popup message is already showing
            if (topPriorityMessage.popupId == currentPopupId)
            {
                // An equal id means the view already shows this exact entry, as after adding or
                // removing a lower-priority one, so no redraw is sent.
                return;
            }

            currentPopupId = topPriorityMessage.popupId;
            viewHandler.UpdatePopupMessageData(topPriorityMessage);
        }

        /// <summary>
        /// Finds the level again and signals the view only when that entry's id equals
        /// currentPopupId. The view receives the id, not the new text.
        /// </summary>
        private void UpdateMessageTextOnView(int priorityLevel)
        {
            int priorityListCounter = priorityDataList.Count;
            for (int i = 0; i < priorityListCounter; i++)
            {
                if (priorityDataList[i].priorityLevel == priorityLevel)
                {
                    if (priorityDataList[i].popupId == currentPopupId)
                    {
                        viewHandler.UpdateTextMessage(currentPopupId);
                    }
                    return;
                }
            }
        }

        private string GetTranslation(string key)
        {
            return onTranslationCallBack != null ? onTranslationCallBack(key) : key;
        }

        /// <summary>
        /// Convert.ToInt32 throws OverflowException for enum values outside the int range, such as
        /// large values of a long-based enum.
        /// </summary>
        private int ConverEnumToInt(Enum integerEnum)
        {
            return Convert.ToInt32(integerEnum);
        }

        /// <summary>
        /// If incrementing ever wraps the counter around to -1, that value is stepped over to 0, so
        /// it never equals the no-popup sentinel.
        /// </summary>
        private int NextPopupIdCounter()
        {
            popupIdCounter++;
            if (popupIdCounter == -1)
                popupIdCounter++;

            return popupIdCounter;
        }

        /// <summary>
        /// Inserts before the first entry with a strictly lower level: levels [5, 3, 1] plus 4 give
        /// [5, 4, 3, 1]. Equal levels never reach here because PushMessage replaces them first.
        /// </summary>
        private void AddPopupMessageDescendingToPriorityList(List<TSPopupMessageData> priorityDataList, TSPopupMessageData newPopupMessage)
        {
            int listCounter = priorityDataList.Count;

            for (int i = 0; i < listCounter; i++)
            {
                if (priorityDataList[i].priorityLevel < newPopupMessage.priorityLevel)
                {
                    priorityDataList.Insert(i, newPopupMessage);
                    return;
                }
            }

            // Not added inside the loop:
            // is the lowest priority in the list OR the list is empty
            priorityDataList.Add(newPopupMessage);
        }
    }


    /// <summary>
    /// A plain mutable holder for one popup. UpdateMessage rewrites message on the stored instance,
    /// while other changes arrive as a new object from PushMessage.
    /// </summary>
    public class TSPopupMessageData
    {
        public int popupId;
        public int priorityLevel;
        public string title;
        public string message;
        public string[] buttonTexts;
        public Action[] buttonActions;
        public bool showLoadingSpinner;

        public TSPopupMessageData(int popupId, int priorityLevel, string title, string message, string[] buttonTexts, Action[] buttonActions, bool showLoadingSpinner)
        {
            this.popupId = popupId;
            this.priorityLevel = priorityLevel;
            this.title = title;
            this.message = message;
            this.buttonTexts = buttonTexts;
            this.buttonActions = buttonActions;
            this.showLoadingSpinner = showLoadingSpinner;
        }
    }
}
