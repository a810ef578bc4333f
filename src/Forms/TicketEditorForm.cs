/*
 * Both editor views share the one TicketViewModel, so each reads what the other wrote into it. On
 * first show the views are set up and the model is validated, and a chosen price or booking
 * rebuilds the hauler view's lists. Save copies both views into the model and validates it. It
 * stops at the first error; otherwise it marks the ticket as locally modified and stores it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GenLib.Utils;
using RMSLib.AppData;
using WeighbridgeModule.Model;
using WeighbridgeModule.Repository;
using WeighbridgeModule.ViewModel;

namespace WeighbridgeModule
{
    /// <summary>
    /// The ticket editor: the booking and customer section over the container, waste,
    /// sub-location and hauler section, with Save and Cancel.
    /// </summary>
    internal partial class TicketEditorForm : Form
    {
        static readonly string LogSource = "TicketEditorForm";
        readonly FormLogger m_formLogger = new FormLogger("TicketEditorForm");
        readonly TicketViewModel m_viewModel;

        public TicketEditorForm(TicketViewModel viewModel)
        {
            InitializeComponent();
            m_viewModel = viewModel;
            bookingEditorView.ViewModel = viewModel;
            haulerEditorView.ViewModel = viewModel;
            Text = string.Format("Ticket {0} - Truck {1}", viewModel.Ticket.TicketNumber, viewModel.Ticket.TruckNumber);
            // A price or a booking changes the ticket's container and waste type, so the other
            // section's lists are rebuilt.
            bookingEditorView.CustomerPriceSelected += (s, e) => RefreshHaulerEditorView();
            bookingEditorView.SelectedBookingChanged += (s, e) => RefreshHaulerEditorView();
            m_formLogger.AttachButtonLogging(this);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            bookingEditorView.RefreshView();
            bookingEditorView.UpdateAmendableFields();
            haulerEditorView.UpdateAmendableFields();
            m_viewModel.Validate();
        }

        void RefreshHaulerEditorView()
        {
            // The lists are rebuilt before RefreshView so the view shows its values against the
            // new choices, and Validate runs last to judge the changed ticket.
            haulerEditorView.RefreshContainerTypeList();
            haulerEditorView.RefreshWasteTypeList();
            haulerEditorView.RefreshSubLocationList();
            haulerEditorView.RefreshHaulerNumList();
            haulerEditorView.RefreshView();
            m_viewModel.Validate();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Both views must write into the model before Validate, or the check would judge
            // values from before the edit.
            bookingEditorView.SaveDataToViewModel();
            haulerEditorView.SaveDataToViewModel();
            m_viewModel.Validate();

            // Only Error results block saving; other result types let the save go ahead.
            var error = m_viewModel.ValidationResultForSaving.Items.FirstOrDefault(x => x.ResultType == ValidationResultType.Error);
            if (error != null)
            {
                m_formLogger.ShowMessageBox(this, error.ErrorMessage, "The ticket can't be saved", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }

            var ticket = m_viewModel.Ticket;
            // A ticket that is still Empty becomes InProgress on its first save; any other status
            // is kept.
            if (ticket.Status == TicketStatus.Empty)
                ticket.Status = TicketStatus.InProgress;
            // The sync status and time are set before SaveTicket so that the stored ticket carries
            // them.
            ticket.Sync.Status = SyncStatus.LocalModified;
            ticket.Sync.LocalModifiedTimeUTC = DateTime.UtcNow;
            TicketRepository.SaveTicket(ticket);
            Logger.Info(LogSource, string.Format("Ticket saved: {0}", ticket));

            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
