using System;
using System.Windows.Forms;
using WeldaLio.Bo.PluginsXml;

namespace WeldaLio.Forms
{
    /// <summary>
    /// Shows the plug-in's messages to the user, unless the project hides its popups.
    /// </summary>
    public class MessageDisplay
    {
        private readonly string _productName;
        private readonly PopupCloseBehavior _howToClose;
        private readonly bool _hidePopups;

        public MessageDisplay(string productName, PopupCloseBehavior howToClose, bool hidePopups)
        {
            _productName = productName;
            _howToClose = howToClose;
            _hidePopups = hidePopups;
        }

        /// <summary>
        /// Shows the message titled with the product name; with CloseSoftware the program exits
        /// after it.
        /// </summary>
        public void Show(string message)
        {
            if (_hidePopups)
                return;
            MessageBox.Show(message, _productName);
            if (_howToClose == PopupCloseBehavior.CloseSoftware)
                Environment.Exit(0);
        }
    }
}
