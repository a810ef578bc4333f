/*
 * Lists the cached suburbs and preselects the one equal to SelectedSuburb, comparing name and
 * state ignoring case and post code exactly; on OK, the picked suburb replaces SelectedSuburb.
 */
using System;
using WeighbridgeModule.Model;
using WeighbridgeModule.Repository;

namespace WeighbridgeModule
{
    /// <summary>
    /// Lists the cached suburbs, the current one selected.
    /// </summary>
    internal class SuburbSelectForm : ListSelectForm
    {
        public SuburbSelectForm()
        {
            Text = "Suburbs";
        }

        internal Session Session { get; set; }

        /// <summary>
        /// The current suburb; after OK, the chosen one, or null.
        /// </summary>
        public Suburb SelectedSuburb { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            var current = SelectedSuburb;
            // The match is by value, so a suburb built from a ticket's fields, not taken from the
            // cache, is still selected.
            ShowItems(SessionRepository.GetSuburbs(), x => string.Format("{0}, {1} {2}", x.Name, x.State, x.PostCode),
                x => current != null && string.Equals(x.Name, current.Name, StringComparison.InvariantCultureIgnoreCase)
                    && string.Equals(x.State, current.State, StringComparison.InvariantCultureIgnoreCase) && x.PostCode == current.PostCode);
        }

        protected override void AcceptSelection()
        {
            // With no row selected this is null, so OK clears SelectedSuburb.
            SelectedSuburb = GetSelectedItem<Suburb>();
        }
    }
}
