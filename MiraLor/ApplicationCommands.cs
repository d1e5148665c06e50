/*
 * Declares a fixed set of named Elegant.Ui Command objects in static fields, so all code that
 * refers to one shares a single instance.
 */
using System.Windows;
using Elegant.Ui;

namespace MiraLor
{
    public class ApplicationCommands
    {
        /// <summary>
        /// Instances hold no state of their own, since every field is static.
        /// </summary>
        public ApplicationCommands() { 
        }

        public static Command ButtonNewTable = new Command("ButtonNewTable");
        public static Command ButtonCashSale = new Command("ButtonCashSale");
        public static Command ButtonClosed = new Command("ButtonClosed");

        /// <summary>
        /// Each theme command, like every command here, is built with a name string equal to its
        /// field name.
        /// </summary>
        public static Command CssThemeBlack = new Command("CssThemeBlack");
        public static Command CssThemeBlue = new Command("CssThemeBlue");
        public static Command CssThemeSilver = new Command("CssThemeSilver");
        public static Command CssThemeSystem = new Command("CssThemeSystem");
        public static Command Reports = new Command("Reports");
        public static Command CashUp = new Command("CashUp");
        public static Command LogOff = new Command("LogOff");
    }
}
