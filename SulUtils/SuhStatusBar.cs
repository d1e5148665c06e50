/*
 * Shows who is logged in, the active venue and the current time in a strip docked by its host. The
 * user name and super-user flag are pushed in through properties, and each change redraws all
 * three labels, while a timer refreshes only the time label.
 */
using System;
using System.Windows.Forms;
using JalvaVel;

namespace SulUtils
{
    /// <summary>
    /// The status bar at the foot of a program's window: the user logged in (marked when a super user), the
    /// venue, and the date and time.
    /// </summary>
    public class SuhStatusBar : StatusStrip
    {
        private ToolStripStatusLabel UserLabel = new ToolStripStatusLabel();
        private ToolStripStatusLabel VenueLabel = new ToolStripStatusLabel();
        private ToolStripStatusLabel TimeLabel = new ToolStripStatusLabel();
        /// <summary>
        /// Ticks every 30 seconds, but the time is shown only to the minute, so the label can trail
        /// the clock by up to half a minute.
        /// </summary>
        private Timer mClock = new Timer();
        private string mUserName;
        private bool mIsSuperUser;

        public SuhStatusBar()
        {
            SizingGrip = false;
            // Spring lets the venue label take the width the other two labels leave, so its
            // centred text sits in the middle of the strip.
            VenueLabel.Spring = true;
            VenueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            Items.AddRange(new ToolStripItem[] { UserLabel, VenueLabel, TimeLabel });
            mClock.Interval = 30000;
            mClock.Tick += new EventHandler(mClock_Tick);
            mClock.Start();
            showValues();
        }

        public string UserName
        {
            get { return mUserName; }
            set
            {
                mUserName = value;
                showValues();
            }
        }

        public bool IsSuperUser
        {
            get { return mIsSuperUser; }
            set
            {
                mIsSuperUser = value;
                showValues();
            }
        }

        private void mClock_Tick(object sender, EventArgs e)
        {
            TimeLabel.Text = DateTime.Now.ToString("ddd dd MMM yyyy HH:mm");
        }

        private void showValues()
        {
            UserLabel.Text = string.IsNullOrEmpty(mUserName) ? "Not logged in" : "User: " + mUserName + (mIsSuperUser ? " (super user)" : "");
            // The venue is read from SdlCache only here, so a change of venue shows only after the
            // next UserName or IsSuperUser set.
            VenueLabel.Text = SdlCache.ActiveVenueName;
            mClock_Tick(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the timer stops its ticks from writing to a disposed strip.
            if (disposing) mClock.Dispose();
            base.Dispose(disposing);
        }
    }
}
