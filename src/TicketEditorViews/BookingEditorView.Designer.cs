namespace WeighbridgeModule.TicketEditorViews
{
    partial class BookingEditorView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labPONum = new System.Windows.Forms.Label();
            this.txtPONum = new System.Windows.Forms.TextBox();
            this.btnShowBookingList = new System.Windows.Forms.Button();
            this.label21 = new System.Windows.Forms.Label();
            this.labBookingInfo = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.btnEditCustomer = new System.Windows.Forms.Button();
            this.txtBookingNum = new System.Windows.Forms.TextBox();
            this.labCustName = new System.Windows.Forms.Label();
            this.labCustAddr = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnClearPONum = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.labCreditLimit = new System.Windows.Forms.Label();
            this.btnSuburb = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.btnUnlinkBooking = new System.Windows.Forms.Button();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.wheelCustomer = new System.Windows.Forms.PictureBox();
            this.labCustStatus = new System.Windows.Forms.Label();
            this.labCustomerNumber = new System.Windows.Forms.Label();
            this.btnRefreshCustInfo = new System.Windows.Forms.Button();
            this.btnClearAltRef1 = new System.Windows.Forms.Button();
            this.labAltRef1 = new System.Windows.Forms.Label();
            this.txtAltRef1 = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.wheelCustomer)).BeginInit();
            this.SuspendLayout();
            // 
            // labPONum
            // 
            this.labPONum.AutoSize = true;
            this.labPONum.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.labPONum.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.labPONum.Location = new System.Drawing.Point(1, 172);
            this.labPONum.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labPONum.Name = "labPONum";
            this.labPONum.Size = new System.Drawing.Size(61, 16);
            this.labPONum.TabIndex = 57;
            this.labPONum.Text = "PO Num:";
            this.labPONum.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtPONum
            // 
            this.txtPONum.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPONum.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.txtPONum.Location = new System.Drawing.Point(141, 169);
            this.txtPONum.Margin = new System.Windows.Forms.Padding(2);
            this.txtPONum.Name = "txtPONum";
            this.txtPONum.Size = new System.Drawing.Size(341, 22);
            this.txtPONum.TabIndex = 58;
            this.txtPONum.TextChanged += new System.EventHandler(this.txtPONum_TextChanged);
            // 
            // btnShowBookingList
            // 
            this.btnShowBookingList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnShowBookingList.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.btnShowBookingList.Location = new System.Drawing.Point(402, 22);
            this.btnShowBookingList.Margin = new System.Windows.Forms.Padding(2);
            this.btnShowBookingList.Name = "btnShowBookingList";
            this.btnShowBookingList.Size = new System.Drawing.Size(136, 24);
            this.btnShowBookingList.TabIndex = 45;
            this.btnShowBookingList.Text = "&Bookings ...";
            this.btnShowBookingList.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnShowBookingList.UseVisualStyleBackColor = true;
            this.btnShowBookingList.Click += new System.EventHandler(this.btnShowBookingList_Click);
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.label21.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.label21.Location = new System.Drawing.Point(1, 52);
            this.label21.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(68, 16);
            this.label21.TabIndex = 46;
            this.label21.Text = "Customer:";
            this.label21.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labBookingInfo
            // 
            this.labBookingInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labBookingInfo.AutoEllipsis = true;
            this.labBookingInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.labBookingInfo.ForeColor = System.Drawing.Color.Black;
            this.labBookingInfo.Location = new System.Drawing.Point(24, 2);
            this.labBookingInfo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labBookingInfo.Name = "labBookingInfo";
            this.labBookingInfo.Size = new System.Drawing.Size(511, 17);
            this.labBookingInfo.TabIndex = 51;
            this.labBookingInfo.Text = "Selected route / booking";
            this.labBookingInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.label20.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.label20.Location = new System.Drawing.Point(1, 26);
            this.label20.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(61, 16);
            this.label20.TabIndex = 43;
            this.label20.Text = "Booking:";
            this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnEditCustomer
            // 
            this.btnEditCustomer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEditCustomer.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.btnEditCustomer.Location = new System.Drawing.Point(402, 47);
            this.btnEditCustomer.Margin = new System.Windows.Forms.Padding(2);
            this.btnEditCustomer.Name = "btnEditCustomer";
            this.btnEditCustomer.Size = new System.Drawing.Size(82, 28);
            this.btnEditCustomer.TabIndex = 48;
            this.btnEditCustomer.Text = "&Edit ...";
            this.btnEditCustomer.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnEditCustomer.UseVisualStyleBackColor = true;
            this.btnEditCustomer.Click += new System.EventHandler(this.btnSearchCustomer_Click);
            // 
            // txtBookingNum
            // 
            this.txtBookingNum.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBookingNum.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.txtBookingNum.Location = new System.Drawing.Point(81, 23);
            this.txtBookingNum.Margin = new System.Windows.Forms.Padding(2);
            this.txtBookingNum.Name = "txtBookingNum";
            this.txtBookingNum.Size = new System.Drawing.Size(240, 22);
            this.txtBookingNum.TabIndex = 44;
            this.txtBookingNum.Validating += new System.ComponentModel.CancelEventHandler(this.txtBookingNum_Validating);
            // 
            // labCustName
            // 
            this.labCustName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labCustName.AutoEllipsis = true;
            this.labCustName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.labCustName.ForeColor = System.Drawing.Color.Black;
            this.labCustName.Location = new System.Drawing.Point(81, 52);
            this.labCustName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labCustName.Name = "labCustName";
            this.labCustName.Size = new System.Drawing.Size(233, 17);
            this.labCustName.TabIndex = 52;
            this.labCustName.Text = "Customer name";
            this.labCustName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labCustAddr
            // 
            this.labCustAddr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labCustAddr.AutoEllipsis = true;
            this.labCustAddr.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.labCustAddr.ForeColor = System.Drawing.Color.Black;
            this.labCustAddr.Location = new System.Drawing.Point(81, 76);
            this.labCustAddr.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labCustAddr.Name = "labCustAddr";
            this.labCustAddr.Size = new System.Drawing.Size(454, 32);
            this.labCustAddr.TabIndex = 54;
            this.labCustAddr.Text = "Address line 1\r\nAddress line 2\r\n";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.label26.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.label26.Location = new System.Drawing.Point(1, 74);
            this.label26.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(62, 16);
            this.label26.TabIndex = 55;
            this.label26.Text = "Address:";
            this.label26.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnClearPONum
            // 
            this.btnClearPONum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearPONum.Image = global::WeighbridgeModule.Properties.Resources.Erase;
            this.btnClearPONum.Location = new System.Drawing.Point(486, 166);
            this.btnClearPONum.Margin = new System.Windows.Forms.Padding(2);
            this.btnClearPONum.Name = "btnClearPONum";
            this.btnClearPONum.Size = new System.Drawing.Size(50, 28);
            this.btnClearPONum.TabIndex = 65;
            this.btnClearPONum.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnClearPONum.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip1.SetToolTip(this.btnClearPONum, "Clear PO Num");
            this.btnClearPONum.UseVisualStyleBackColor = true;
            this.btnClearPONum.Click += new System.EventHandler(this.btnClearPONum_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnClearAltRef1);
            this.panel1.Controls.Add(this.txtAltRef1);
            this.panel1.Controls.Add(this.btnClearPONum);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.labCreditLimit);
            this.panel1.Controls.Add(this.btnSuburb);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.btnUnlinkBooking);
            this.panel1.Controls.Add(this.pictureBox4);
            this.panel1.Controls.Add(this.wheelCustomer);
            this.panel1.Controls.Add(this.label26);
            this.panel1.Controls.Add(this.labCustStatus);
            this.panel1.Controls.Add(this.labCustAddr);
            this.panel1.Controls.Add(this.labPONum);
            this.panel1.Controls.Add(this.txtPONum);
            this.panel1.Controls.Add(this.labCustName);
            this.panel1.Controls.Add(this.labCustomerNumber);
            this.panel1.Controls.Add(this.txtBookingNum);
            this.panel1.Controls.Add(this.btnRefreshCustInfo);
            this.panel1.Controls.Add(this.btnEditCustomer);
            this.panel1.Controls.Add(this.btnShowBookingList);
            this.panel1.Controls.Add(this.label20);
            this.panel1.Controls.Add(this.labBookingInfo);
            this.panel1.Controls.Add(this.label21);
            this.panel1.Controls.Add(this.labAltRef1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(540, 227);
            this.panel1.TabIndex = 60;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.label2.Location = new System.Drawing.Point(1, 113);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(46, 16);
            this.label2.TabIndex = 64;
            this.label2.Text = "Credit:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labCreditLimit
            // 
            this.labCreditLimit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labCreditLimit.AutoEllipsis = true;
            this.labCreditLimit.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.labCreditLimit.Image = global::WeighbridgeModule.Properties.Resources.Error;
            this.labCreditLimit.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.labCreditLimit.Location = new System.Drawing.Point(81, 113);
            this.labCreditLimit.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labCreditLimit.Name = "labCreditLimit";
            this.labCreditLimit.Size = new System.Drawing.Size(455, 17);
            this.labCreditLimit.TabIndex = 63;
            this.labCreditLimit.Text = "450.00 of 1000.00";
            this.labCreditLimit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labCreditLimit.Visible = false;
            this.labCreditLimit.Click += new System.EventHandler(this.labCreditLimit_Click);
            // 
            // btnSuburb
            // 
            this.btnSuburb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSuburb.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.btnSuburb.Image = global::WeighbridgeModule.Properties.Resources.Edit;
            this.btnSuburb.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSuburb.Location = new System.Drawing.Point(81, 135);
            this.btnSuburb.Margin = new System.Windows.Forms.Padding(2);
            this.btnSuburb.Name = "btnSuburb";
            this.btnSuburb.Size = new System.Drawing.Size(457, 28);
            this.btnSuburb.TabIndex = 62;
            this.btnSuburb.Text = "N/A";
            this.btnSuburb.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSuburb.UseVisualStyleBackColor = true;
            this.btnSuburb.Click += new System.EventHandler(this.btnSuburb_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.label1.Location = new System.Drawing.Point(1, 141);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 16);
            this.label1.TabIndex = 61;
            this.label1.Text = "Suburb:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnUnlinkBooking
            // 
            this.btnUnlinkBooking.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUnlinkBooking.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.btnUnlinkBooking.Location = new System.Drawing.Point(325, 22);
            this.btnUnlinkBooking.Margin = new System.Windows.Forms.Padding(2);
            this.btnUnlinkBooking.Name = "btnUnlinkBooking";
            this.btnUnlinkBooking.Size = new System.Drawing.Size(73, 24);
            this.btnUnlinkBooking.TabIndex = 60;
            this.btnUnlinkBooking.Text = "Unlink";
            this.btnUnlinkBooking.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnUnlinkBooking.UseVisualStyleBackColor = true;
            this.btnUnlinkBooking.Click += new System.EventHandler(this.btnUnlinkBooking_Click);
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = global::WeighbridgeModule.Properties.Resources.Loading;
            this.pictureBox4.Location = new System.Drawing.Point(2, 2);
            this.pictureBox4.Margin = new System.Windows.Forms.Padding(2);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(16, 16);
            this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox4.TabIndex = 50;
            this.pictureBox4.TabStop = false;
            // 
            // wheelCustomer
            // 
            this.wheelCustomer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.wheelCustomer.BackColor = System.Drawing.Color.Transparent;
            this.wheelCustomer.Image = global::WeighbridgeModule.Properties.Resources.Loading;
            this.wheelCustomer.Location = new System.Drawing.Point(519, 74);
            this.wheelCustomer.Margin = new System.Windows.Forms.Padding(2);
            this.wheelCustomer.Name = "wheelCustomer";
            this.wheelCustomer.Size = new System.Drawing.Size(17, 23);
            this.wheelCustomer.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.wheelCustomer.TabIndex = 56;
            this.wheelCustomer.TabStop = false;
            // 
            // labCustStatus
            // 
            this.labCustStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labCustStatus.BackColor = System.Drawing.Color.Firebrick;
            this.labCustStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.labCustStatus.ForeColor = System.Drawing.Color.White;
            this.labCustStatus.Image = global::WeighbridgeModule.Properties.Resources.Error;
            this.labCustStatus.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.labCustStatus.Location = new System.Drawing.Point(402, 77);
            this.labCustStatus.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labCustStatus.Name = "labCustStatus";
            this.labCustStatus.Size = new System.Drawing.Size(133, 17);
            this.labCustStatus.TabIndex = 59;
            this.labCustStatus.Text = "    Credit Hold";
            this.labCustStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labCustStatus.Visible = false;
            // 
            // labCustomerNumber
            // 
            this.labCustomerNumber.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labCustomerNumber.AutoEllipsis = true;
            this.labCustomerNumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.labCustomerNumber.ForeColor = System.Drawing.Color.Gray;
            this.labCustomerNumber.Image = global::WeighbridgeModule.Properties.Resources.Error;
            this.labCustomerNumber.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labCustomerNumber.Location = new System.Drawing.Point(322, 52);
            this.labCustomerNumber.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labCustomerNumber.Name = "labCustomerNumber";
            this.labCustomerNumber.Size = new System.Drawing.Size(73, 17);
            this.labCustomerNumber.TabIndex = 47;
            this.labCustomerNumber.Text = "10000.0";
            this.labCustomerNumber.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnRefreshCustInfo
            // 
            this.btnRefreshCustInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefreshCustInfo.Image = global::WeighbridgeModule.Properties.Resources.Refresh;
            this.btnRefreshCustInfo.Location = new System.Drawing.Point(488, 47);
            this.btnRefreshCustInfo.Margin = new System.Windows.Forms.Padding(2);
            this.btnRefreshCustInfo.Name = "btnRefreshCustInfo";
            this.btnRefreshCustInfo.Size = new System.Drawing.Size(50, 28);
            this.btnRefreshCustInfo.TabIndex = 49;
            this.btnRefreshCustInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnRefreshCustInfo.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnRefreshCustInfo.UseVisualStyleBackColor = true;
            this.btnRefreshCustInfo.Click += new System.EventHandler(this.btnRefreshCustInfo_Click);
            // 
            // btnClearAltRef1
            // 
            this.btnClearAltRef1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearAltRef1.Image = global::WeighbridgeModule.Properties.Resources.Erase;
            this.btnClearAltRef1.Location = new System.Drawing.Point(486, 192);
            this.btnClearAltRef1.Margin = new System.Windows.Forms.Padding(2);
            this.btnClearAltRef1.Name = "btnClearAltRef1";
            this.btnClearAltRef1.Size = new System.Drawing.Size(50, 28);
            this.btnClearAltRef1.TabIndex = 68;
            this.btnClearAltRef1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnClearAltRef1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip1.SetToolTip(this.btnClearAltRef1, "Clear PO Num");
            this.btnClearAltRef1.UseVisualStyleBackColor = true;
            // 
            // labAltRef1
            // 
            this.labAltRef1.AutoSize = true;
            this.labAltRef1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.labAltRef1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.labAltRef1.Location = new System.Drawing.Point(1, 198);
            this.labAltRef1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labAltRef1.Name = "labAltRef1";
            this.labAltRef1.Size = new System.Drawing.Size(60, 16);
            this.labAltRef1.TabIndex = 66;
            this.labAltRef1.Text = "Alt Ref 1:";
            this.labAltRef1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtAltRef1
            // 
            this.txtAltRef1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAltRef1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.txtAltRef1.Location = new System.Drawing.Point(141, 195);
            this.txtAltRef1.Margin = new System.Windows.Forms.Padding(2);
            this.txtAltRef1.Name = "txtAltRef1";
            this.txtAltRef1.Size = new System.Drawing.Size(341, 22);
            this.txtAltRef1.TabIndex = 67;
            // 
            // BookingEditorView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "BookingEditorView";
            this.Size = new System.Drawing.Size(540, 227);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.wheelCustomer)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox wheelCustomer;
        private System.Windows.Forms.Label labCustStatus;
        private System.Windows.Forms.Label labPONum;
        private System.Windows.Forms.TextBox txtPONum;
        private System.Windows.Forms.Label labCustomerNumber;
        private System.Windows.Forms.Button btnRefreshCustInfo;
        private System.Windows.Forms.Button btnShowBookingList;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label labBookingInfo;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Button btnEditCustomer;
        private System.Windows.Forms.TextBox txtBookingNum;
        private System.Windows.Forms.Label labCustName;
        private System.Windows.Forms.Label labCustAddr;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnUnlinkBooking;
        private System.Windows.Forms.Button btnSuburb;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labCreditLimit;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnClearPONum;
        private System.Windows.Forms.Button btnClearAltRef1;
        private System.Windows.Forms.Label labAltRef1;
        private System.Windows.Forms.TextBox txtAltRef1;
    }
}
