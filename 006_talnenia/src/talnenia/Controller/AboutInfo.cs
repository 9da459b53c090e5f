/*
 * Plain holder for five strings and one flag, each exposed by a property that reads and writes its
 * own private field with no checks or conversion; the strings start as null and IsOngoing as
 * false.
 */
using System;

namespace talnenia.Controller
{
    public class AboutInfo
    {
        private string serialNumber;
        /// <summary>
        /// ExpiryDateTicks and ExpiryDate are set separately, so nothing here keeps the two
        /// describing the same moment.
        /// </summary>
        private string expiryDateTicks;
        private string expiryDate;
        private string timeRemaining;
        private string serviceStatus;
        private Boolean isOngoing;

        public string SerialNumber
        {
            get { return this.serialNumber; }
            set { this.serialNumber = value; }
        }

        public string ExpiryDateTicks
        {
            get { return this.expiryDateTicks; }
            set { this.expiryDateTicks = value; }
        }

        public string ExpiryDate
        {
            get { return this.expiryDate; }
            set { this.expiryDate = value; }
        }

        public string TimeRemaining
        {
            get { return this.timeRemaining; }
            set { this.timeRemaining = value; }
        }

        public string ServiceStatus
        {
            get { return this.serviceStatus; }
            set { this.serviceStatus = value; }
        }

        public Boolean IsOngoing
        {
            get { return this.isOngoing; }
            set { this.isOngoing = value; }
        }
    }
}
