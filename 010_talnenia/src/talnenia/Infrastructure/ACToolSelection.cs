/*
 * Holds one selectable tool entry for data binding: a table name, a display label and a tool ID,
 * plus a selection flag. Changes to the flag notify the UI. When IsUpdateDB is set, the new value
 * is also passed to UserDBController, keyed by the tool's numeric ID.
 */
using talnenia.Controller.SQLite;
using talnenia.SDK.Interop;
using Microsoft.Practices.Prism.ViewModel;

namespace talnenia.Infrastructure
{
    public class ACToolSelection : NotificationObject
    {
        private string fTableName;
        private string fDisplayName;
        private ToolEnum fToolID;
        private bool fIsUpdateDB;
        private bool fIsSelected;

        public string TableName
        {
            get
            {
                return fTableName;
            }
            set
            {
                fTableName = value;
            }
        }
        public string DisplayName
        {
            get
            {
                return fDisplayName;
            }

            set
            {
                fDisplayName = value;
            }
        }
        public ToolEnum ToolID
        {
            get
            {
                return fToolID;
            }
            set
            {
                fToolID = value;
            }
        }
        /// <summary>
        /// When false, a change to IsSelected only notifies the UI and makes no InsertValue call.
        /// </summary>
        public bool IsUpdateDB
        {
            get
            {
                return fIsUpdateDB;
            }
            set
            {
                fIsUpdateDB = value;
            }
        }
        public bool IsSelected
        {
            get
            {
                return fIsSelected;
            }
            set
            {
                // Returning early on an unchanged value avoids a repeated change notification and
                // a repeated database write.
                if (fIsSelected == value)
                    return;

                fIsSelected = value;
                // The write below reads TableName and ToolID as they are at this moment, so both
                // need to be set before IsSelected first changes.
                RaisePropertyChanged(() => IsSelected);

                // 서버에 보내는 경우 데이터베이스가 기록되지 않도록 한다.
                if (IsUpdateDB == true)
                    UserDBController.Instance.InsertValue(TableName, ((int)ToolID).ToString(), IsSelected.ToString(), true);
            }
        }
    }
}
