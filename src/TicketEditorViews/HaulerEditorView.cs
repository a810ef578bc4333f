/*
 * A user control that edits four fields of a ticket held by a TicketViewModel: container type,
 * waste type, sub location and hauler number. OnLoad translates the labels, fills each field from
 * the session caches, then subscribes to validation and customer-change events. Container and
 * waste type are kept in two fields set by selection dialogs. Sub location and hauler are kept as
 * combo indexes. The Save methods push these to the view model, followed by Validate or a charge
 * recalculation that is not awaited. Validation results then set the status icon beside each
 * field. ViewModel must be assigned before the control loads.
 */
using RMSLib.AppData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WeighbridgeModule.Helper;
using WeighbridgeModule.Model;
using WeighbridgeModule.Properties;
using WeighbridgeModule.Utils;
using WeighbridgeModule.ViewModel;

namespace WeighbridgeModule.TicketEditorViews
{
    public class HaulerEditorView : UserControl
    {
        TicketViewModel _viewModel;
        /// <summary>
        /// Set by the hosting editor. OnLoad and every refresh method dereference it without a null
        /// check.
        /// </summary>
        internal TicketViewModel ViewModel
        {
            get { return _viewModel; }
            set { _viewModel = value; }
        }

        public bool SuppressWeightChangedEvent { get; set; }

        /// <summary>
        /// Waste type shown on the button and sent by SaveWasteType. It is null when the ticket's
        /// code matches nothing in the list that RefreshWasteTypeList searches; the button then
        /// reads "Invalid Waste Type".
        /// </summary>
        private WasteType m_currentWasteType;
        /// <summary>
        /// True only while RefreshHaulerNumList rebuilds the hauler combo. Clearing and refilling
        /// the list raises SelectedIndexChanged, and this flag stops those events from saving an
        /// index or starting a recalculation.
        /// </summary>
        private bool _suppressHaulerChangedEvent;

        private IContainer components;
        private Label label19;
        private ComboBox comboSubLocation;
        private PictureBox pictureBox5;
        private Label label9;
        private Label label10;
        private Label label11;
        private ComboBox comboHaulerNumber;
        private PictureBox pictureBox1;
        private PictureBox imgWasteTypeStatus;
        private PictureBox pictureBox3;
        private Panel panel1;
        private ToolTip toolTip1;
        private Button btnWasteType;
        private Button btnContainerType;

        public HaulerEditorView()
        {
            InitializeComponent();
        }

        #region load essential data

        /// <summary>
        /// Null when neither the ticket's code nor the chosen default matches a valid container
        /// type. SaveContainerType then leaves the ticket's code as it is.
        /// </summary>
        private ContainerType m_currentContainerType;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // In the designer no view model or session exists, so all data loading is skipped.
            if (this.DesignMode) { return; }
            FormTranslator.Translate(this);

            // These fills run before the validation handler below is attached. Setting the
            // sub-location index fires its handler, which calls Validate, and any result from that
            // call does not reach this control's icons.
            RefreshContainerTypeList();
            RefreshWasteTypeList();
            RefreshSubLocationList();
            RefreshHaulerNumList();

            ViewModel.ValidationResultUpdated += ViewModel_ValidationResultChanged;
            // The hauler list is taken from GetMatchedHaulers on each rebuild, so it is refreshed
            // whenever the customer changes.
            ViewModel.CustomerChanged += (s, _) =>
            {
                RefreshHaulerNumList();

                // 确保立刻能显示尼处有错误
                ViewModel.Validate();
            };

            RefreshView();
        }

        /// <summary>
        /// Only re-applies the enabled state of the container button; lists are not reloaded.
        /// </summary>
        public void RefreshView()
        {
            btnContainerType.Enabled = ViewModel.ContainerTypeEnabled;
        }

        /// <summary>
        /// Picks the container type. An existing ticket code wins. If the code is blank, the
        /// truck's list decides: a single entry is used as is, an empty list allows the session
        /// default, and a longer list allows the default only if the default is in that list.
        /// Example: truck "A,,B" splits to [A,B]. If the default is C, currentValue stays blank.
        /// </summary>
        public void RefreshContainerTypeList()
        {
            ViewModel.Session.LoadContainerTypes(false);
            var truck = ViewModel.Truck;
            var containerTypeLimitation = new string[0];
            if (truck != null && !string.IsNullOrEmpty(truck.ContainerTypes))
            {
                containerTypeLimitation = truck.ContainerTypes.Split(new[] { ',' }, 
                    StringSplitOptions.RemoveEmptyEntries);
            }
            var currentValue = ViewModel.Ticket.ContainerType;
            if (string.IsNullOrEmpty(currentValue))
            {
                if (containerTypeLimitation.Length == 1)
                {
                    currentValue = containerTypeLimitation[0];
                }
                else if (containerTypeLimitation.Length == 0
                    || containerTypeLimitation.Contains(ViewModel.Session.DefaultContainerTypeId))
                {
                    currentValue = ViewModel.Session.DefaultContainerTypeId;
                }
            }
            // The match is case-insensitive and must also be IsValid, so an inactive code yields
            // null. A default picked here is not written to the ticket until SaveContainerType
            // runs.
            m_currentContainerType = ViewModel.Session.ContainerTypes.Find
                (x => string.Equals(x.Code, currentValue, StringComparison.InvariantCultureIgnoreCase) && x.IsValid);
            RefreshContainerTypeButton();
        }

        private void RefreshContainerTypeButton()
        {
            btnContainerType.Text = m_currentContainerType == null
              ? string.Format("{0} - Invalid Container Type", ViewModel.Ticket.ContainerType)
              : $"{m_currentContainerType.Code} - {m_currentContainerType.Description}";
            // This only hides the icon. ViewModel_ValidationResultChanged later shows it again
            // with either the error image or the default-toggle image.
            pictureBox1.Visible = (m_currentContainerType == null || !m_currentContainerType.IsValid);
            btnContainerType.Enabled = ViewModel.ContainerTypeEnabled;
        }

        /// <summary>
        /// Three lookup paths. A linked booking searches the full waste-type list and copies the
        /// ticket's function onto the match. An unspecified function searches the priced list by
        /// code and copies the match's function back to the ticket. Otherwise code, unit and
        /// function must all match.
        /// </summary>
        public void RefreshWasteTypeList()
        {
            ViewModel.Session.LoadWasteTypesWithPrice();
            var wasteTypes = ViewModel.Session.WasteTypesWithPrice;
            var ticket = ViewModel.Ticket;

            // For booking related ticket, it may use two different rate cards it's using one set to the rate cards for both bookings and one set for the rate cards when the material actually arrives. 
            // updating it to use Code only. Otherwise need to separately save the id of the WasteType
            // Update the ticket's ServiceFunction to match the booking, if there is one
            if (ticket.LinkedToExistingBooking)
            {
                ViewModel.Session.LoadWasteTypes(false); // This makes sure the waste types are treated as booking waste types
                m_currentWasteType = ViewModel.Session.WasteTypes.Find(x => string.Equals(x.Code, ticket.WasteType, StringComparison.InvariantCultureIgnoreCase));
                if (m_currentWasteType != null)
                {
                    m_currentWasteType.ServiceFunction = ticket.ServiceFunction; // This should be the same value, but set anyway
                }
            }
            // Else if service function is not set, use Weigh Waste Type rate card
            else if (ticket.ServiceFunction == TicketServiceFunction.Unspecified)
            {
                // Find returns the first entry with this code. If several priced entries share a
                // code under different functions, list order decides which function the ticket
                // gets.
                m_currentWasteType = wasteTypes.Find(x =>
                    string.Equals(x.Code, ticket.WasteType, StringComparison.InvariantCultureIgnoreCase));
                if (m_currentWasteType != null)
                {
                    // This writes to the ticket during a refresh, before any Save call, so simply
                    // loading the view can change ServiceFunction.
                    ticket.ServiceFunction = m_currentWasteType.ServiceFunction;
                }
            }
            // Otherwise match against Waste Type and service function and use it (for repeat bookings)
            else
            {
                // This requires that waste types for the specified function is marked as HasPrice as (LoadWasteTypesWithPrice filters this way),
                //   otherwise it can't match up.
                // This currently works because the only ticket that needs this is under the waste receival flow, and it uses LoadWasteTypesWithPrice
                m_currentWasteType = wasteTypes.Find(x =>
                    string.Equals(x.Code, ticket.WasteType, StringComparison.InvariantCultureIgnoreCase) &&
                    string.Equals(x.Uom, ticket.BillingUnit, StringComparison.InvariantCultureIgnoreCase) && // Needed so CPS charge uses correct unit and rates
                    x.ServiceFunction == ticket.ServiceFunction);
            }

            RefreshWasteTypeButton();
        }

        private void RefreshWasteTypeButton()
        {
            // The invalid text shows the ticket's own code and function. The valid text shows
            // code, function, unit and description; for example code GW with unit t and
            // description Green gives "GW [<function>, t] - Green". A blank code is shown as
            // "(blank)" in both forms.
            btnWasteType.Text = m_currentWasteType == null
                ? string.Format(FormTranslator.T("{0} [{1}] - Invalid Waste Type", this), string.IsNullOrWhiteSpace(ViewModel.Ticket.WasteType) ? "(blank)" : ViewModel.Ticket.WasteType, ViewModel.Ticket.ServiceFunction)
                : string.Format("{0} [{1}, {2}] - {3}",
                    string.IsNullOrWhiteSpace(m_currentWasteType.Code) ? "(blank)" : m_currentWasteType.Code, 
                    m_currentWasteType.ServiceFunction, 
                   
                    m_currentWasteType.Uom,
                    
                    m_currentWasteType.Description);
            btnWasteType.Enabled = ViewModel.WasteTypeEnabled;
            // Every button refresh, including the one during load, can open the
            // special-instructions dialog if questions are still unanswered.
            ShowWasteTypeSpecialInstructions();
        }

        /// <summary>
        /// Rebuilds the combo in the order of GetMatchedSubLocations. UpdateSubLocation later
        /// receives an index into that same order, so the two must stay aligned.
        /// </summary>
        public void RefreshSubLocationList()
        {
            // update sub location
            ViewModel.Session.LoadVendors(); //ensure that the subsidary locations are up to date

            comboSubLocation.Enabled = ViewModel.AllowModify;

            string currentValue = ViewModel.Ticket.SubLocationId;
            comboSubLocation.Items.Clear(); // avoid binding issue
            var stocks = ViewModel.GetMatchedWasteInventory();

            //vendor comboboxes

            int selectedIndex = -1;
            var subLocations = this.ViewModel.GetMatchedSubLocations();
            for (int i = 0; i < subLocations.Count; i++)
            {
                var vendor = subLocations[i];
                string displayText = string.Empty;
                // A tip-site vendor stands for "no sub location" and is shown as "Not specified".
                if (vendor.Classification == VendorClassification.TipSite)
                {
                    displayText = "Not specified";
                }
                else if (string.IsNullOrEmpty(vendor.Id))
                {
                    displayText = vendor.Name;
                }
                else
                {
                    displayText = string.Format("{0} - {1}", vendor.Id, vendor.Name);
                }

                // Stock is matched on vendor id with IsSame, and the first match is used. No match
                // gives the "[Stock Unknown]" suffix.
                var stock = stocks.FirstOrDefault(x => x.SubLocationVendorId.IsSame(vendor.Id));
                if (stock != null)
                {
                    if (ViewModel.Ticket.ServiceFunction == TicketServiceFunction.In || ViewModel.Ticket.ServiceFunction == TicketServiceFunction.Unspecified)
                    {
                        // The percentage form appears only for incoming or unspecified tickets
                        // whose capacity is positive and stock is non-negative. {0:N1} shows one
                        // decimal, so 25 prints as 25.0.
                        if (stock.Capacity > 0 && stock.Stock >= 0)
                            displayText += string.Format(FormTranslator.T(" [{0:N1}% used, stock: {1} of {2} {3}]", this), stock.UsedPercentage, stock.Stock, stock.Capacity, stock.Uom);
                        else
                            displayText += string.Format(FormTranslator.T(" [Stock: {0} {1}]", this), stock.Stock , stock.Uom);
                    }
                    else
                        displayText += string.Format(FormTranslator.T(" [Stock: {0} {1}]", this), stock.Stock, stock.Uom);
                }
                else
                {
                    displayText += " [Stock Unknown]";
                }

                comboSubLocation.Items.Add(displayText);
                if (vendor.Id.IsSame(currentValue))
                {
                    selectedIndex = i;
                }
            }
            // Items.Clear resets the selection to -1, so either branch fires
            // comboSubLocation_SelectedIndexChanged. That handler saves the index and validates,
            // so falling back to entry 0 replaces a sub location that was not found in the list.
            if (selectedIndex >= 0)
            {
                comboSubLocation.SelectedIndex = selectedIndex;
            }
            else
            {
                if (comboSubLocation.Items.Count >= 1)
                {
                    comboSubLocation.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// The finally block clears the flag even if the rebuild throws, so later user changes are
        /// not silently ignored.
        /// </summary>
        public void RefreshHaulerNumList()
        {
            _suppressHaulerChangedEvent = true;
            try
            {
                RefreshHaulerNumListCore();
            }
            finally
            {
                _suppressHaulerChangedEvent = false;
            }
        }

        private void RefreshHaulerNumListCore()
        {
            // The raw number is shown as a placeholder, with the loading icon, while the list is
            // built; the combo stays disabled until the end of this method.
            var currentValue = ViewModel.Ticket.HaulerNumber;
            //note that the tag isn't being used, but if we need it this is where it is saved
            ResetComboBox(comboHaulerNumber, pictureBox3, currentValue.ToString());

            var matchedHaulers = this.ViewModel.GetMatchedHaulers();
            var isSourceDestinationMandatoryNotCompleted =
                this.ViewModel.SourceDestinationMandatory && 
                !this.ViewModel.Ticket.HasCompleted;
            var displayItems = new List<string>();
            var selectedIndex = -1;
            for (int j = 0; j < matchedHaulers.Count; j++) {
                var value = matchedHaulers[j];
                var eaPermit = String.IsNullOrWhiteSpace(value.EaPermitNumber) ? string.Empty : $" [EA: {value.EaPermitNumber.Trim()}]";
                // The format 0.### drops trailing zeros, so 12 shows as "12" and 12.5 as "12.5".
                // Inactive haulers stay listed but are marked.
                displayItems.Add($"{value.VendorNumber:0.###} - {(value.Active ? string.Empty : "(Inactivated) ")}{value.Name}{eaPermit}");
                if (value.VendorNumber == currentValue) {
                    selectedIndex = j;
                }
            }
            // No hauler matched the ticket. While source/destination is mandatory and the ticket
            // is not completed, a sole hauler is auto-selected; otherwise nothing is selected. In
            // every other case, an "Invalid Hauler" entry for the current number is appended and
            // selected, but only if the list is not empty.
            if (selectedIndex < 0) {
                if (isSourceDestinationMandatoryNotCompleted) {
                    selectedIndex = matchedHaulers.Count == 1 ? 0 : -1;
                }
                else {
                    if (matchedHaulers.Count > 0) {
                        displayItems.Add(string.Format(FormTranslator.T("{0:0.###} - Invalid Hauler", this), currentValue));
                        selectedIndex = displayItems.Count - 1;
                    }
                }
            }
            FillAndSelect(comboHaulerNumber, pictureBox3, displayItems, selectedIndex);
            // Enabled here because ResetComboBox disabled the combo. Sub-tickets keep it disabled.
            comboHaulerNumber.Enabled = ViewModel.HaulerNumberEnabled && !ViewModel.Ticket.IsSubTicket;
        }
        #endregion

        #region basic actions

        /// <summary>
        /// Tag true marks the indicator as busy until FillAndSelect sets it back to false.
        /// </summary>
        private void ResetComboBox(ComboBox comboList, PictureBox loadingIndicator, string currentValue)
        {
            loadingIndicator.Image = Resources.Loading;
            loadingIndicator.Tag = true;
            loadingIndicator.Show();
            comboList.Items.Clear();
            if (currentValue != null)
            {
                comboList.Items.Add(currentValue);
                comboList.Text = currentValue; // This prevents binding issues.
            }
            comboList.Enabled = false;
        }

        /// <summary>
        /// With selectedIndex -1 the combo keeps no selection after Clear. The indicator is also
        /// the field's error icon, so hiding it removes any error until the next validation result.
        /// </summary>
        private void FillAndSelect(ComboBox comboList, Control loadingIndicator, List<string> displayItems, int selectedIndex)
        {
            comboList.Items.Clear();
            comboList.Items.AddRange(displayItems.ToArray());
            if (selectedIndex >= 0)
            {
                comboList.SelectedIndex = selectedIndex;
            }
            loadingIndicator.Hide();
            loadingIndicator.Tag = false;
        }
        #endregion

        #region update corresponding validation item status

        /// <summary>
        /// Saving and completing results are merged so that each icon reflects either kind of
        /// problem. Lookups use field-name strings, which must match the names the validator
        /// reports.
        /// </summary>
        private void ViewModel_ValidationResultChanged(object sender, EventArgs e)
        {
            var validationResult = ValidationResult.Combine(
                ViewModel.ValidationResultForSaving,
                ViewModel.ValidationResultForCompleting,
                true);

            if (validationResult.FindByFieldName("ContainerType") != null)
            {
                pictureBox1.Image = Resources.Error;
                pictureBox1.Show();
            }
            else
            {
                // With no error, the icon becomes the default toggle; clicking it opens the menu
                // in pictureBox1_Click.
                pictureBox1.Image = ViewModel.IsDefaultContainerTypeSelected ? Resources.SetAsNotDefault : Resources.SetAsDefault;
                pictureBox1.Show();
            }

            if (validationResult.FindByFieldName("WasteType") != null)
            {
                imgWasteTypeStatus.Image = Resources.Error;
                imgWasteTypeStatus.Visible = true;
            }
            else if (!String.IsNullOrEmpty(ViewModel.Ticket.WasteType))
            {
                if (m_currentWasteType != null)
                {
                    var questions = Question.GetQuestions(ViewModel.Session, m_currentWasteType, ViewModel.Ticket);
                    // Priority: unanswered questions show the error image. Answered questions show
                    // the warning image. With no questions, the warning image appears only when
                    // special instructions exist.
                    if (!Question.AllQuestionsAnswered(questions))
                    {
                        imgWasteTypeStatus.Visible = true;
                        imgWasteTypeStatus.Image = Resources.CommonError;
                    }
                    else if (questions.Count > 0)
                    {
                        imgWasteTypeStatus.Visible = true;
                        imgWasteTypeStatus.Image = Resources.CommonWarn;
                    }
                    else
                    {
                        imgWasteTypeStatus.Visible = !String.IsNullOrEmpty(m_currentWasteType.SpecialInstructions);
                        imgWasteTypeStatus.Image = Resources.CommonWarn;
                    }
                }
            }

            var subLocationValidationItem = validationResult.FindByFieldName("SubLocationId");
            if (subLocationValidationItem != null)
            {
                pictureBox5.Image = Resources.Error;
                // The tooltip is set only on error and is not cleared afterwards; the icon is
                // hidden instead.
                toolTip1.SetToolTip(pictureBox5, subLocationValidationItem.ErrorMessage);
                pictureBox5.Show();
            }
            else
            {
                pictureBox5.Hide();
            }

            if (validationResult.FindByFieldName("HaulerNumber") != null)
            {
                pictureBox3.Image = Resources.Error;
                pictureBox3.Show();
            }
            else
            {
                pictureBox3.Hide();
            }
        }
        #endregion

        /// <summary>
        /// Re-applies the enabled state of all four fields without reloading any list.
        /// </summary>
        public void UpdateAmendableFields()
        {
            btnContainerType.Enabled = ViewModel.ContainerTypeEnabled;
            btnWasteType.Enabled = ViewModel.WasteTypeEnabled;
            comboSubLocation.Enabled = ViewModel.AllowModify;
            // Sub-tickets never allow the hauler to be changed, as in RefreshHaulerNumList.
            comboHaulerNumber.Enabled = ViewModel.HaulerNumberEnabled && !ViewModel.Ticket.IsSubTicket;
        }

        #region sync ui data and actual data
        /// <summary>
        /// Pushes all four current selections to the view model in one pass and does not validate.
        /// </summary>
        public void SaveDataToViewModel()
        {
            SaveContainerType();
            SaveWasteType();
            SaveSubLocation();
            SaveHaulerNumber();
        }

        /// <summary>
        /// Skipped when null, so an unresolved type keeps the ticket's existing code.
        /// </summary>
        private void SaveContainerType()
        {
            if (m_currentContainerType != null) {
                ViewModel.UpdateContainerType(m_currentContainerType.Code);
            }
        }

        /// <summary>
        /// Unlike the container type, the field is passed even when it is null.
        /// </summary>
        private void SaveWasteType()
        {
            ViewModel.UpdateWasteType(m_currentWasteType);
        }

        private void SaveSubLocation()
        {
            // The index is -1 when nothing is selected.
            ViewModel.UpdateSubLocation(comboSubLocation.SelectedIndex);
        }

        private void SaveHaulerNumber()
        {
            // With the DropDownList style, Text is empty when no item is selected, so an
            // unselected combo writes nothing.
            if (!string.IsNullOrEmpty(comboHaulerNumber.Text))
            {
                ViewModel.UpdateHaulerNumber(comboHaulerNumber.SelectedIndex);
            }
        }
        #endregion

        #region events

        /// <summary>
        /// This also fires on programmatic selection in RefreshSubLocationList and
        /// SelectMatchedSubLocation, saving and revalidating each time.
        /// </summary>
        private void comboSubLocation_SelectedIndexChanged(object sender, EventArgs e)
        {
            SaveSubLocation();
            ViewModel.Validate();
        }

        /// <summary>
        /// Index changes raised while the list is being rebuilt are ignored. A user change saves
        /// the index and starts a charge recalculation that is not awaited.
        /// </summary>
        private void comboHaulerNumber_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_suppressHaulerChangedEvent)
            {
                return;
            }
            SaveHaulerNumber();
            ViewModel.RecalculateTotalChargeAsync(false).FireAndForget();
        }

        private void comboContainerType_SelectedIndexChanged(object sender, EventArgs e)
        {
            SaveContainerType();
            ViewModel.Validate();
        }

        /// <summary>
        /// The menu is offered only for a valid container type. Each menu item captures the code as
        /// it is when the menu opens.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            if (!ViewModel.IsContainerTypeValid) { return; }

            // ContextMenuStrip has bugs with highdpi, so using the legacy ContextMenu
            var containerTypeCode = m_currentContainerType?.Code ?? String.Empty;

            var setDefaultMenu = new ContextMenu();
            var menuItem = ViewModel.IsDefaultContainerTypeSelected
                ? new MenuItem($"Stop using \"{containerTypeCode}\" as default container type.", (a, b) => { ViewModel.SetDefaultContainerType(string.Empty); } )
                : new MenuItem($"Set \"{containerTypeCode}\" as default container type.", (a, b) => { ViewModel.SetDefaultContainerType(containerTypeCode); } );
            setDefaultMenu.MenuItems.Add(menuItem);
            // The menu opens at the icon's bottom-left corner.
            setDefaultMenu.Show(pictureBox1, new Point(0, pictureBox1.Height));
        }

        private void comboWasteType_Validated(object sender, EventArgs e)
        {
            ShowWasteTypeSpecialInstructions();
        }

        /// <summary>
        /// A forced show lets the user review instructions even after every question is answered.
        /// </summary>
        private void imgWasteTypeStatus_Click(object sender, EventArgs e)
        {
            ShowWasteTypeSpecialInstructions(true);
        }

        /// <summary>
        /// Returns early with no waste type, or with neither instructions nor questions, or when
        /// all questions are answered and the call is not forced. Only OK writes the concatenated
        /// answers to the ticket and revalidates, which refreshes the waste-type icon. Cancel keeps
        /// the previous answers.
        /// </summary>
        public void ShowWasteTypeSpecialInstructions(bool forceShow = false)
        {
            if (m_currentWasteType == null) { return; }
            var allQuestions = Question.GetQuestions(ViewModel.Session, m_currentWasteType, ViewModel.Ticket);
            if (String.IsNullOrEmpty(m_currentWasteType.SpecialInstructions)
                && allQuestions.Count == 0) { return; }
            if (Question.AllQuestionsAnswered(allQuestions) && !forceShow) { return; }
            using (var form = new WasteTypeAlertForm() {
                Title = string.Format(FormTranslator.T("Waste type \"{0}\" has special instructions or questions:", this), m_currentWasteType.Description),
                Message = m_currentWasteType.SpecialInstructions,
                Questions = allQuestions
            })
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    ViewModel.Ticket.WasteTypeQuestionsAnswers = Question.ConcateQuestionsAnswers(allQuestions);
                    ViewModel.Validate();
                }
            }
        }

        /// <summary>
        /// After OK the order matters. The type is saved first so the rebuilt sub-location list
        /// matches it, and SelectMatchedSubLocation must run after that rebuild. The charge is
        /// recalculated last.
        /// </summary>
        private void btnContainerType_Click(object sender, EventArgs e)
        {
            using (var form = new ContainerTypeSelectForm())
            {
                form.Session = ViewModel.Session;
                form.SelectedContainerType = m_currentContainerType;
                form.Truck = ViewModel.Truck;
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    this.m_currentContainerType = form.SelectedContainerType;
                    SaveContainerType();
                    RefreshContainerTypeButton();
                    RefreshSubLocationList();
                    SelectMatchedSubLocation();
                    ViewModel.RecalculateTotalChargeAsync(false).FireAndForget();
                }
            }
        }

        /// <summary>
        /// Same sequence as the container dialog. The form gets the whole view model rather than
        /// just the session.
        /// </summary>
        private void btnWasteType_Click(object sender, EventArgs e)
        {
            using (var form = new WasteTypeSelectForm()) {
                form.ViewModel = ViewModel;
                form.SelectedWasteType = m_currentWasteType;
                if (form.ShowDialog(this) == DialogResult.OK) {
                    m_currentWasteType = form.SelectedWasteType;
                    SaveWasteType();
                    RefreshWasteTypeButton();
                    RefreshSubLocationList();
                    SelectMatchedSubLocation();
                    ViewModel.RecalculateTotalChargeAsync(false).FireAndForget();
                }
            }
        }

        /// <summary>
        /// For example, one item selects index 0 and two items select index 1. Three or more select
        /// index 0, and an empty list leaves the selection alone. Each change fires the
        /// sub-location handler, which saves and validates.
        /// </summary>
        public void SelectMatchedSubLocation()
        {
            if (comboSubLocation.Items.Count == 1 || comboSubLocation.Items.Count == 2) // Allows for the Not specified option
            {
                comboSubLocation.SelectedIndex = comboSubLocation.Items.Count - 1;
            }
            else if (comboSubLocation.Items.Count > 2)
            {
                comboSubLocation.SelectedIndex = 0;
            }
        }
        #endregion

        #region designer

        /// <summary>
        /// components owns toolTip1, so disposing it releases the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The status icons sit at x=98, left of each field row, and start with the Loading image.
        /// Both combos use DropDownList, so their Text follows the selection only. The event
        /// handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.label19 = new Label();
            this.comboSubLocation = new ComboBox();
            this.label9 = new Label();
            this.label10 = new Label();
            this.label11 = new Label();
            this.comboHaulerNumber = new ComboBox();
            this.pictureBox5 = new PictureBox();
            this.pictureBox1 = new PictureBox();
            this.imgWasteTypeStatus = new PictureBox();
            this.pictureBox3 = new PictureBox();
            this.panel1 = new Panel();
            this.btnContainerType = new Button();
            this.btnWasteType = new Button();
            this.toolTip1 = new ToolTip(this.components);
            ((ISupportInitialize)(this.pictureBox5)).BeginInit();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((ISupportInitialize)(this.imgWasteTypeStatus)).BeginInit();
            ((ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label19
            // 
            this.label19.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label19.ForeColor = Color.FromArgb(64, 64, 64);
            this.label19.Location = new Point(2, 66);
            this.label19.Margin = new Padding(4, 0, 4, 0);
            this.label19.Name = "label19";
            this.label19.Size = new Size(96, 17);
            this.label19.TabIndex = 6;
            this.label19.Text = "Sub Location:";
            this.label19.TextAlign = ContentAlignment.MiddleRight;
            // 
            // comboSubLocation
            // 
            this.comboSubLocation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboSubLocation.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboSubLocation.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.comboSubLocation.FormattingEnabled = true;
            this.comboSubLocation.Location = new Point(126, 63);
            this.comboSubLocation.Margin = new Padding(2);
            this.comboSubLocation.Name = "comboSubLocation";
            this.comboSubLocation.Size = new Size(253, 24);
            this.comboSubLocation.TabIndex = 7;
            this.comboSubLocation.SelectedIndexChanged += new EventHandler(this.comboSubLocation_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label9.ForeColor = Color.FromArgb(64, 64, 64);
            this.label9.Location = new Point(2, 11);
            this.label9.Margin = new Padding(4, 0, 4, 0);
            this.label9.Name = "label9";
            this.label9.Size = new Size(96, 17);
            this.label9.TabIndex = 0;
            this.label9.Text = "Container:";
            this.label9.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label10
            // 
            this.label10.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label10.ForeColor = Color.FromArgb(64, 64, 64);
            this.label10.Location = new Point(2, 39);
            this.label10.Margin = new Padding(4, 0, 4, 0);
            this.label10.Name = "label10";
            this.label10.Size = new Size(96, 17);
            this.label10.TabIndex = 3;
            this.label10.Text = "Waste Type:";
            this.label10.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label11
            // 
            this.label11.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label11.ForeColor = Color.FromArgb(64, 64, 64);
            this.label11.Location = new Point(2, 93);
            this.label11.Margin = new Padding(4, 0, 4, 0);
            this.label11.Name = "label11";
            this.label11.Size = new Size(96, 17);
            this.label11.TabIndex = 8;
            this.label11.Text = "Hauler Num:";
            this.label11.TextAlign = ContentAlignment.MiddleRight;
            // 
            // comboHaulerNumber
            // 
            this.comboHaulerNumber.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboHaulerNumber.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboHaulerNumber.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.comboHaulerNumber.FormattingEnabled = true;
            this.comboHaulerNumber.Location = new Point(126, 90);
            this.comboHaulerNumber.Margin = new Padding(2);
            this.comboHaulerNumber.Name = "comboHaulerNumber";
            this.comboHaulerNumber.Size = new Size(253, 24);
            this.comboHaulerNumber.TabIndex = 9;
            this.comboHaulerNumber.SelectedIndexChanged += new EventHandler(this.comboHaulerNumber_SelectedIndexChanged);
            // 
            // pictureBox5
            // 
            this.pictureBox5.Image = Resources.Loading;
            this.pictureBox5.Location = new Point(98, 63);
            this.pictureBox5.Margin = new Padding(2);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new Size(24, 24);
            this.pictureBox5.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBox5.TabIndex = 50;
            this.pictureBox5.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Cursor = Cursors.Hand;
            this.pictureBox1.Image = Resources.Loading;
            this.pictureBox1.Location = new Point(98, 9);
            this.pictureBox1.Margin = new Padding(2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(24, 24);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 45;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new EventHandler(this.pictureBox1_Click);
            // 
            // imgWasteTypeStatus
            // 
            this.imgWasteTypeStatus.Cursor = Cursors.Hand;
            this.imgWasteTypeStatus.Image = Resources.Loading;
            this.imgWasteTypeStatus.Location = new Point(98, 36);
            this.imgWasteTypeStatus.Margin = new Padding(2);
            this.imgWasteTypeStatus.Name = "imgWasteTypeStatus";
            this.imgWasteTypeStatus.Size = new Size(24, 24);
            this.imgWasteTypeStatus.SizeMode = PictureBoxSizeMode.CenterImage;
            this.imgWasteTypeStatus.TabIndex = 46;
            this.imgWasteTypeStatus.TabStop = false;
            this.imgWasteTypeStatus.Click += new EventHandler(this.imgWasteTypeStatus_Click);
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = Resources.Loading;
            this.pictureBox3.Location = new Point(98, 90);
            this.pictureBox3.Margin = new Padding(2);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new Size(24, 24);
            this.pictureBox3.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBox3.TabIndex = 47;
            this.pictureBox3.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnContainerType);
            this.panel1.Controls.Add(this.btnWasteType);
            this.panel1.Controls.Add(this.label9);
            this.panel1.Controls.Add(this.label19);
            this.panel1.Controls.Add(this.pictureBox3);
            this.panel1.Controls.Add(this.comboSubLocation);
            this.panel1.Controls.Add(this.imgWasteTypeStatus);
            this.panel1.Controls.Add(this.pictureBox5);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.comboHaulerNumber);
            this.panel1.Controls.Add(this.label11);
            this.panel1.Controls.Add(this.label10);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(382, 128);
            this.panel1.TabIndex = 0;
            // 
            // btnContainerType
            // 
            this.btnContainerType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.btnContainerType.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.btnContainerType.Image = Resources.Edit;
            this.btnContainerType.ImageAlign = ContentAlignment.MiddleRight;
            this.btnContainerType.Location = new Point(126, 9);
            this.btnContainerType.Name = "btnContainerType";
            this.btnContainerType.Size = new Size(253, 24);
            this.btnContainerType.TabIndex = 51;
            this.btnContainerType.Text = "button1";
            this.btnContainerType.TextAlign = ContentAlignment.MiddleLeft;
            this.btnContainerType.UseVisualStyleBackColor = true;
            this.btnContainerType.Click += new EventHandler(this.btnContainerType_Click);
            // 
            // btnWasteType
            // 
            this.btnWasteType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.btnWasteType.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.btnWasteType.Image = Resources.Edit;
            this.btnWasteType.ImageAlign = ContentAlignment.MiddleRight;
            this.btnWasteType.Location = new Point(126, 36);
            this.btnWasteType.Name = "btnWasteType";
            this.btnWasteType.Size = new Size(253, 24);
            this.btnWasteType.TabIndex = 4;
            this.btnWasteType.Text = "button1";
            this.btnWasteType.TextAlign = ContentAlignment.MiddleLeft;
            this.btnWasteType.UseVisualStyleBackColor = true;
            this.btnWasteType.Click += new EventHandler(this.btnWasteType_Click);
            // 
            // HaulerEditorView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "HaulerEditorView";
            this.Size = new Size(382, 128);
            ((ISupportInitialize)(this.pictureBox5)).EndInit();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            ((ISupportInitialize)(this.imgWasteTypeStatus)).EndInit();
            ((ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
