/*
 * A dialog that lists each binding as "ComputerName (PlatformType)" in a checked list, adding rows
 * in array order so each row's index is also its index in the array. The OK and Cancel buttons set
 * DialogResult, and the caller reads GetPlatformsToUnbind once the dialog closes.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using WeldaLio.Bo.Core;

namespace WeldaLio.Forms
{
    /// <summary>
    /// Lets the user pick the machines to release from a license that reached its computers limit.
    /// </summary>
    public class FormAssignedPlatforms : Form
    {
        private readonly PlatformBindings[] _bindings;
        private readonly CheckedListBox _platformsList = new CheckedListBox();

        public FormAssignedPlatforms(PlatformBindings[] bindings, bool topMost)
        {
            // A null array becomes an empty one, so the dialog shows no rows and
            // GetPlatformsToUnbind returns an empty array.
            _bindings = bindings ?? new PlatformBindings[0];
            TopMost = topMost;
            ClientSize = new System.Drawing.Size(360, 240);
            StartPosition = FormStartPosition.CenterScreen;
            _platformsList.SetBounds(10, 10, 340, 180);
            // One click toggles a row's check instead of first selecting it.
            _platformsList.CheckOnClick = true;
            foreach (PlatformBindings binding in _bindings)
                _platformsList.Items.Add(binding.ComputerName + " (" + binding.PlatformType + ")");
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            okButton.SetBounds(190, 200, 75, 28);
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancelButton.SetBounds(275, 200, 75, 28);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.AddRange(new Control[] { _platformsList, okButton, cancelButton });
        }

        /// <summary>
        /// The bindings the user checked.
        /// </summary>
        public PlatformBindings[] GetPlatformsToUnbind()
        {
            var checkedBindings = new List<PlatformBindings>();
            // CheckedIndices are row positions, and rows were added in _bindings order; checking
            // rows 0 and 2 of three returns _bindings[0] and _bindings[2], in that order.
            foreach (int index in _platformsList.CheckedIndices)
                checkedBindings.Add(_bindings[index]);
            return checkedBindings.ToArray();
        }
    }
}
