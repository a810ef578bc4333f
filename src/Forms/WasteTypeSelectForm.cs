/*
 * A list dialog built on ListSelectForm that offers the session's priced waste types, one line
 * each as "code [service function, unit] - description". The item whose Id equals the incoming
 * SelectedWasteType is preselected, and on accept the chosen item replaces SelectedWasteType.
 * ViewModel must be set before the form loads.
 */
using System;
using WeighbridgeModule.Model;
using WeighbridgeModule.ViewModel;

namespace WeighbridgeModule
{
    /// <summary>
    /// Lists the waste types that have a price, the current one selected.
    /// </summary>
    internal class WasteTypeSelectForm : ListSelectForm
    {
        public WasteTypeSelectForm()
        {
            Text = "Waste Types";
        }

        internal TicketViewModel ViewModel { get; set; }

        public WasteType SelectedWasteType { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The incoming selection is captured here, so the preselect test compares against the
            // value at load time.
            var current = SelectedWasteType;
            ShowItems(ViewModel.Session.WasteTypesWithPrice, x => string.Format("{0} [{1}, {2}] - {3}", x.Code, x.ServiceFunction, x.Uom, x.Description),
                x => x.Id == current?.Id);
        }

        protected override void AcceptSelection()
        {
            SelectedWasteType = GetSelectedItem<WasteType>();
        }
    }
}
