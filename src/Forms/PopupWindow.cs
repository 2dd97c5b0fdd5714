/*
 * Popups that call the LicenseManager for trial activation, registration or renewal. The
 * constructor only stores its arguments, so Initialize must run before Show; it stacks the
 * controls top-down with _nextTop and sizes the form to fit them. Each button handler sends its
 * job and closes the form with OK only when the response code is Ok; any other code leaves the
 * popup open.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using WeldaLio.Bo;
using WeldaLio.Constants;

namespace WeldaLio.Forms
{
    /// <summary>
    /// The trial activation, registration and renewal popups, built for their popup type.
    /// </summary>
    internal class PopupWindow : Form
    {
        private readonly PopupType _popupType;
        private readonly string _version;
        private readonly LicenseManager _manager;
        /// <summary>
        /// The y position for the next control: each code box adds 48 (label, then the box 18 below
        /// it) and each button adds 34. In the renewal popup the boxes sit at 10 and 58, the button
        /// at 106, the Buy link at 140, and the client height becomes 170.
        /// </summary>
        private int _nextTop = 10;

        public PopupWindow(PlatformType platformType, PopupType popupType, string version, LicenseManager manager)
        {
            _popupType = popupType;
            _version = version;
            _manager = manager;
        }

        /// <summary>
        /// Builds the controls the popup type needs: code boxes, its buttons and a Buy link.
        /// </summary>
        public void Initialize()
        {
            Text = _manager.GetProductName() + " " + _version;
            TopMost = _manager.GetPopupsSettings().UseTopMostFlag;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            if (_popupType == PopupType.LicenseRenewalDirectly)
            {
                TextBox renewalCode = AddCodeBox("renewalCode", "Renewal code");
                TextBox licenseCode = AddCodeBox("licenseCode", "License code");
                // Prefilled with the current license code, so renewing needs only the renewal
                // code.
                licenseCode.Text = _manager.GetLicenseCode();
                AddButton("renew", "Renew", delegate { CloseOnOk(_manager.RenewLicense(renewalCode.Text, licenseCode.Text) == ClientRenewalResponseCode.Ok); });
            }
            // The TrialRegistrationDirectly type falls into this block and the next one, so it
            // shows Register and Activate under one license box.
            if (_popupType == PopupType.TrialRegistrationDirectly || _popupType == PopupType.RetailRegistrationDirectly)
            {
                TextBox licenseCode = AddCodeBox("licenseCode", "License code");
                AddButton("register", "Register", delegate { CloseOnOk(_manager.RegisterLicense(licenseCode.Text) == ClientRegistrationResponseCode.Ok); });
            }
            if (_popupType == PopupType.TrialActivationDirectly || _popupType == PopupType.TrialRegistrationDirectly)
                AddButton("activate", "Activate", delegate { CloseOnOk(_manager.ActivateTrial() == ClientActivationResponseCode.Ok); });
            // The renewal popup links to the renewals purchase page and every other type to the
            // licenses page; a null or empty link makes a click do nothing.
            string buyUrl = _popupType == PopupType.LicenseRenewalDirectly ? _manager.GetRenewalsUrl() : _manager.GetLicensesUrl();
            var buyLink = new LinkLabel { Name = "buy", Text = "Buy", AutoSize = true, Left = 10, Top = _nextTop };
            buyLink.LinkClicked += delegate { if (!string.IsNullOrEmpty(buyUrl)) Process.Start(buyUrl); };
            Controls.Add(buyLink);
            ClientSize = new System.Drawing.Size(320, _nextTop + 30);
        }

        /// <summary>
        /// Shows the popup modally on the calling thread.
        /// </summary>
        public new void Show()
        {
            // Because it is declared with new rather than override, this modal version runs only
            // through a PopupWindow reference; through a Form reference the modeless base Show
            // runs.
            ShowDialog();
        }

        private TextBox AddCodeBox(string name, string caption)
        {
            Controls.Add(new Label { Text = caption, AutoSize = true, Left = 10, Top = _nextTop });
            var box = new TextBox { Name = name, Left = 10, Top = _nextTop + 18, Width = 300 };
            Controls.Add(box);
            _nextTop += 48;
            return box;
        }

        private void AddButton(string name, string caption, EventHandler click)
        {
            var button = new Button { Name = name, Text = caption, Left = 10, Top = _nextTop, Width = 100 };
            button.Click += click;
            Controls.Add(button);
            _nextTop += 34;
        }

        private void CloseOnOk(bool ok)
        {
            if (!ok)
                return;
            // Setting DialogResult on a modal form already ends ShowDialog, which then returns OK.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
