/*
 * Set Session, and optionally Truck and a preset SelectedContainerType, before showing the form.
 * OnLoad filters the types and preselects the preset, and OK replaces SelectedContainerType with
 * the pick.
 */
using System;
using System.Linq;
using WeighbridgeModule.Model;

namespace WeighbridgeModule
{
    /// <summary>
    /// Lists the session's valid container types, only the truck's when it names some.
    /// </summary>
    internal class ContainerTypeSelectForm : ListSelectForm
    {
        public ContainerTypeSelectForm()
        {
            Text = "Container Types";
        }

        internal Session Session { get; set; }

        public Truck Truck { get; set; }

        public ContainerType SelectedContainerType { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // A null truck or null list gives no codes, and so every valid type is offered;
            // "SK,,RO" gives SK and RO, which are matched without regard to case.
            var allowed = (Truck?.ContainerTypes ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var current = SelectedContainerType;
            ShowItems(Session.ContainerTypes.Where(x => x.IsValid && (allowed.Length == 0 || allowed.Contains(x.Code, StringComparer.InvariantCultureIgnoreCase))),
                x => string.Format("{0} - {1}", x.Code, x.Description), x => x.Code == current?.Code);
        }

        protected override void AcceptSelection()
        {
            // Null when nothing is highlighted, which also clears the preset.
            SelectedContainerType = GetSelectedItem<ContainerType>();
        }
    }
}
