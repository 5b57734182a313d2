using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.ViewModels.NavigationTreeView;
using FenveRia.ViewModels.SensorNetworkServiceProxy;
using FenveRia.ViewModels.XML;
using HydroLinkProtocol;
using MVVMFramework;
using SensorClass;
using System;
using FenveRia.Contracts;
using System.Resources;
using System.Reflection;
using Microsoft.Win32;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace FenveRia.ViewModels.SensorManagementDisplay
{
    /// <summary>
    /// Defines a monitoring grid of sensors with various properties that are derived from underlying ViewModels and
    /// Sensor Proxies for comparison purposes
    /// </summary>
    public class SensorManagementDisplayViewModel : WorkspaceViewModel
    {
        #region member variables

        /// <summary>
        /// Resource manager for getting strings
        /// </summary>
        private ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());

        /// <summary>
        /// Amount of days since last sync
        /// </summary>
        private int lastSynced;

        /// <summary>
        /// Author of the monitoring display
        /// </summary>
        private string author;

        /// <summary>
        /// Models
        /// Different view models created from sensor class
        /// </summary>
        private ObservableCollection<SensorManagementDisplayItemViewModel> models = new ObservableCollection<SensorManagementDisplayItemViewModel>();


        //-----------------------------------------Commands-----------------------------------------------------
        
        /// <summary>
        ///Command to save the display with 
        /// </summary>
        private RelayCommand saveDisplayCommand;

        /// <summary>
        /// Command to regenerate the table after a save event
        /// </summary>
        private RelayCommand refreshDisplayCommand;

        /// <summary>
        /// Command to generate the report PDF
        /// </summary>
        private RelayCommand createReportCommand;

        #endregion //member variables

        /// <summary>
        /// Default constructor
        /// grids must have a unique name
        /// </summary>
        /// <param name="Name"></param>
        public SensorManagementDisplayViewModel(string Name
            , AccessLevel UserAccessLevelRequired)
            : base(AccessLevel.AllowedForAll)
        {
            //we need to load properties that we've may have previously saved from disk
            DisplayName = Name;
            // The view model is registered with the mediator before its properties are set.
            MediatorProperty.Register(this);
            UserAccessLevel = UserAccessLevelRequired;

            // This workspace can be stored as a bookmark.
            CanAddAsBookmark = true;
            //we need to get the resources file to see if we've previously saved our interface, if we don't have a saved interface then 
            // we use the default number of days.
            SensorManagementOverview ThisSensorManagementOverview = FenveRiaResourcesXML.GetSensorManagementOverview(DisplayName);

            //do we have a display saved in our resources file?

            if (ThisSensorManagementOverview.Name!=null)
            {
                // A saved overview is recognized by a non-null Name. Only then is its day count
                // reused.
                LastSynced = ThisSensorManagementOverview.LastSynced;
            }
            else
            {
                // With no saved overview, the window defaults to 30 days.
                LastSynced = 30;
            }
        }

        #region Properties

        /// <summary>
        /// When was the pull from database 
        /// </summary>
        public int LastSynced
        {
            get { return lastSynced; }
            set
            {
                lastSynced = value;
                OnPropertyChanged("LastSynced");
            }
        }

        /// <summary>
        /// Author of the display
        /// </summary>
        public string Author
        {
            get { return author; }
            set
            {
                author = value;
                OnPropertyChanged("Author");
            }
        }

        /// <summary>
        /// Table of sensors - a collection of sensors to display
        /// </summary>
        public ObservableCollection<SensorManagementDisplayItemViewModel> Models
        {
            get { return models; }
            set
            {
                models = value;
                OnPropertyChanged("Models");
            }
        }

        /// <summary>
        /// Save the displays attached to this overview
        /// </summary>
        public ICommand SaveDisplayCommand
        {
            get
            {
                if (saveDisplayCommand == null)
                {
                    saveDisplayCommand = new RelayCommand(param =>
                                                         SaveDisplayToXML());

                }
                return saveDisplayCommand;
            }
        }

        /// <summary>
        /// Refresh this overview
        /// </summary>
        public ICommand RefreshDisplayCommand
        {
            get
            {
                if (refreshDisplayCommand == null)
                {
                    refreshDisplayCommand = new RelayCommand(param => RefreshDisplay());
                }
                return refreshDisplayCommand;
            }
        }

        /// <summary>
        /// Create the report (PDF) of the current overview settings
        /// </summary>
        public ICommand CreateReportCommand
        {
            get
            {
                if (createReportCommand == null)
                    createReportCommand = new RelayCommand(param => CreateReport());
                return createReportCommand;
            }
        }

        #endregion //Properties


        #region commands

        /// <summary>
        /// Add sensor to the data grid display
        /// </summary>
        /// <param name="SensorDisplayToAdd"></param>
        public void AddDisplay(NavigationSelectableSensorTreeViewItem SensorDisplayToAdd)
        {
            // Every sensor passed in must sit under an endpoint, a site and a company node in the
            // tree. The casts and member reads below use each of those ancestors directly.
            NavigationEndpointTreeViewItem ParentEndPoint = SensorDisplayToAdd.GetParentOfType<NavigationEndpointTreeViewItem>();

            string EndPoint = ParentEndPoint.OriginalName; //this is the serial port / ip endpoint string
            Company ThisCompany = SensorDisplayToAdd.GetParentOfType<NavigationCompanyTreeViewItem>().CompanyItem; //the company
            Site ThisSite = SensorDisplayToAdd.GetParentOfType<NavigationSiteTreeViewItem>().SiteItem; //the site
            DataPersistenceClient ThisDataClient = SensorDisplayToAdd.GetParentOfType<NavigationSiteTreeViewItem>().DataProxy; //the data client
            SensorNetworkServiceClient ThisSensorClient = SensorDisplayToAdd.GetParentOfType<NavigationEndpointTreeViewItem>().SensorProxy; //the sensor client
            HydroLink ThisHydroLink = SensorDisplayToAdd.GetParentOfType<NavigationEndpointTreeViewItem>().ThisConnection; //the hydroLink connection

            //check if sensor is already in the list
            var i = Models.FirstOrDefault(x => x.SensorToView.ID == SensorDisplayToAdd.SensorToView.ID);

            //if it is then remove it
            if (i != null)
            {
                // Calling AddDisplay for a sensor already in the grid removes it, whatever its
                // checked state, so the same call toggles a row in and out. Matching is by sensor
                // ID only, so there is at most one row per ID.
                Models.Remove(i);
            }
            else //otherwise (all other conditions ) add it.
            {
                
                //self settings
                if (SensorDisplayToAdd.IsChecked == true)
                {
                    // New rows take the day count from the saved overview, not from the LastSynced
                    // property. A day count changed on screen reaches new rows only after a save
                    // or refresh has written it.
                    SensorManagementOverview OverviewSettings = FenveRiaResourcesXML.GetSensorManagementOverview(DisplayName);

                    SensorManagementDisplayXML ThisSensorDisplay = FenveRiaResourcesXML.GetSensorManagementDisplaySensor(DisplayName, SensorDisplayToAdd.SensorToView.ID);

                    //if there is a string then it exists and we should create from it
                    if (ThisSensorDisplay.SensorID != null)
                    {
                        // The row takes the acceptance value stored for this sensor in the saved
                        // display.
                        Models.Add(new SensorManagementDisplayItemViewModel(DisplayName, ThisSensorClient, ThisDataClient, SensorDisplayToAdd.SensorToView, EndPoint, ThisSite, ThisCompany, ThisHydroLink, UserAccessLevel, OverviewSettings.LastSynced, ThisSensorDisplay.MeanSquareErrorAcceptance));
                    }
                    else //else we need to create otherwise
                    {
                        // The fallback row uses an acceptance value of 0.8.
                        Models.Add(new SensorManagementDisplayItemViewModel(DisplayName, ThisSensorClient, ThisDataClient, SensorDisplayToAdd.SensorToView, EndPoint, ThisSite, ThisCompany, ThisHydroLink, UserAccessLevel, OverviewSettings.LastSynced, 0.8)); //set an acceptance criteria of 0.8
                    }
                    
                }
            }
        }

        /// <summary>
        /// Save this overview to XML - update the fields in the table to show most recent calibration status.
        /// </summary>
        private void SaveDisplayToXML()
        {
            // The saved display is cleared before it is rewritten, so sensors removed from Models
            // do not survive in the file. Attributes are written before the rows are added back.
            FenveRiaResourcesXML.ClearSensorManagementDisplay(DisplayName);
            FenveRiaResourcesXML.UpdateSensorManagementDisplayAttributes(DisplayName, LastSynced);

            foreach (SensorManagementDisplayItemViewModel m in Models)
            {
                FenveRiaResourcesXML.AddSensorManagementDisplayItemViewModel(m, m.Connection, DisplayName);
            }
        }

        /// <summary>
        /// Save the overview and then repopulate the table data.
        /// </summary>
        private void RefreshDisplay()
        {
            // Saving comes first so the file holds the current day count and rows before each row
            // reloads its data.
            SaveDisplayToXML();
            foreach (SensorManagementDisplayItemViewModel m in Models)
            {
                // The initialized flag is cleared before Initialize is called again, for every
                // row.
                m.IsInitialized = false;
                // The window starts LastSynced days before now. With 30, data from the last 30
                // days is requested.
                m.Initialize(DateTime.Now.AddDays(-LastSynced));
            }
        }


        /// <summary>
        /// Create (print) the report to PDF 
        /// </summary>
        private void CreateReport()
        {
            //firstly, create a save dialogue, default path set to the user My Documents/FenveRia 
            SaveFileDialog sfd = new SaveFileDialog();
            // The suggested file name is the display name, an underscore and an eight-digit
            // yyyyMMdd stamp, for example "Pumps_" followed by eight digits.
            sfd.FileName = DisplayName + "_" + DateTime.Now.ToString("yyyyMMdd"); 
            sfd.DefaultExt = ".pdf";
            sfd.Filter = rm.GetString("PDFFilesText") + "(.pdf)|*.pdf";

            //check that we can open a file in My Documents/FenveRia
            try
            {
                //if the directory doesn't exist, create one, otherwise set our initial directory to My Documents/FenveRia
                if (!System.IO.Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\FenveRia"))
                {
                    System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\FenveRia");
                }

                // Any failure to find or create the folder is swallowed by the catch below. The
                // dialog then opens at its own default location.
                sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\FenveRia";
            }
            catch
            {
                //if unsuccessful, we leave the file directory as it currently is (without changing it)
            }

            //check the user didn't cancel the file dialog
            if (sfd.ShowDialog() != false)
            {
                // Any exception while building the PDF, including a missing font file or a locked
                // target file, ends here and only shows the failure message.
                try
                {
                    //we create a stream to write our data to, which can be overwritten (if we've just asked the user, they're saying they want to overwrite the file).
                    System.IO.FileStream TempFileStream = new System.IO.FileStream(sfd.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);

                    //create a landscape A4 document
                    iTextSharp.text.Document Doc = new iTextSharp.text.Document(new Rectangle(PageSize.A4.Rotate()));

                    //create a writer binding a document and a file stream
                    PdfWriter Writer = PdfWriter.GetInstance(Doc, TempFileStream);

                    //create a page event
                    TwoColumnHeaderFooter Footer = new TwoColumnHeaderFooter();

                    //And finally tell the Writer to use our "page event handler"
                    Writer.PageEvent = Footer;

                    //open the document for writing
                    Doc.Open();

                    // The font is read from the Windows Fonts folder by file name. If that file is
                    // absent, CreateFont throws and the report is not produced.
                    string arialUnicodeFontPath = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.Fonts), "ARIALUNI.TTF");
                    //create a baseFont
                    BaseFont unicodeBaseFont = BaseFont.CreateFont(arialUnicodeFontPath, "Identity-H", false);

                    //declare a font to use for the content
                    Font TableFont = new Font(unicodeBaseFont, 8, Font.NORMAL); //small font
                    Font SmallFont = new Font(unicodeBaseFont, 10, Font.NORMAL); //not quite small font
                    Font SmallBoldFont = new Font(unicodeBaseFont, 10, Font.BOLD); //as above but bold

                    //declare a font to use for the title
                    Font TitleFont = new Font(unicodeBaseFont, 30, iTextSharp.text.Font.NORMAL);

                    //write the title
                    Paragraph Heading_Paragraph = new Paragraph(rm.GetString("SensorMonitoringReportText", Infralution.Localization.Wpf.CultureManager.UICulture), TitleFont);
                    Heading_Paragraph.Alignment = Element.ALIGN_CENTER;
                    Doc.Add(Heading_Paragraph);

                    Doc.Add(new Paragraph(" ")); //empty line

                    //Overview Information (created By, created On, Sensor Monitoring Display Name)
                    PdfPTable OverviewTable = new PdfPTable(2);
                    //overload the default border thickness (from 1 to 0)
                    OverviewTable.DefaultCell.Border = 0;
                    // Widths are relative. 60 to 116 gives the label column about a third of the
                    // table and the value column about two thirds.
                    OverviewTable.SetWidths(new float[] { 60f, 116f});
                    OverviewTable.AddCell(new iTextSharp.text.Phrase(string.Format("{0}:", rm.GetString("ReportCreatedByText", Infralution.Localization.Wpf.CultureManager.UICulture)), SmallFont));
                    OverviewTable.AddCell(new iTextSharp.text.Phrase(Author, SmallFont));
                    OverviewTable.AddCell(new iTextSharp.text.Phrase(string.Format("{0}:", rm.GetString("DateText", Infralution.Localization.Wpf.CultureManager.UICulture)), SmallFont));
                    // This cell uses the default font and the current culture's date format,
                    // unlike the other overview cells.
                    OverviewTable.AddCell(DateTime.Now.ToString());
                    OverviewTable.AddCell(new iTextSharp.text.Phrase(string.Format("{0}:", rm.GetString("SensorMonitoringDisplayText", Infralution.Localization.Wpf.CultureManager.UICulture)), SmallFont));
                    OverviewTable.AddCell(new iTextSharp.text.Phrase(DisplayName, SmallFont));
                    OverviewTable.AddCell(new iTextSharp.text.Phrase(string.Format("{0}:", rm.GetString("NumberOfDaysText", Infralution.Localization.Wpf.CultureManager.UICulture)), SmallFont));
                    OverviewTable.AddCell(new iTextSharp.text.Phrase(LastSynced.ToString(), SmallFont));
                    Doc.Add(OverviewTable);

                    //Main Heading Information ( Site Name, Site Status Code, Site Contact)
                    PdfPTable HeadingsTable = new PdfPTable(8);
                    //overload the default border thickness (from 1 to 0)
                    HeadingsTable.DefaultCell.Border = 0;
                    // Relative widths summing to 800. The email and status columns each get
                    // 150/800, and the sensor ID column the narrowest share, 60/800.
                    HeadingsTable.SetWidths(new float[] { 80f, 100f, 80f, 60f, 80f, 100f, 150f, 150f });
                    HeadingsTable.AddCell(new iTextSharp.text.Phrase(rm.GetString("CompanyText", Infralution.Localization.Wpf.CultureManager.UICulture), SmallBoldFont));
                    HeadingsTable.AddCell(new iTextSharp.text.Phrase(rm.GetString("SiteText", Infralution.Localization.Wpf.CultureManager.UICulture), SmallBoldFont));
                    HeadingsTable.AddCell(new iTextSharp.text.Phrase(rm.GetString("SensorNameText", Infralution.Localization.Wpf.CultureManager.UICulture), SmallBoldFont));
                    HeadingsTable.AddCell(new iTextSharp.text.Phrase(rm.GetString("SensorIDText", Infralution.Localization.Wpf.CultureManager.UICulture), SmallBoldFont));
                    HeadingsTable.AddCell(new iTextSharp.text.Phrase(rm.GetString("ContactText", Infralution.Localization.Wpf.CultureManager.UICulture), SmallBoldFont));
                    HeadingsTable.AddCell(new iTextSharp.text.Phrase(rm.GetString("PhoneNumberText", Infralution.Localization.Wpf.CultureManager.UICulture), SmallBoldFont));
                    HeadingsTable.AddCell(new iTextSharp.text.Phrase(rm.GetString("EmailText", Infralution.Localization.Wpf.CultureManager.UICulture), SmallBoldFont));
                    HeadingsTable.AddCell(new iTextSharp.text.Phrase(rm.GetString("CalibrationStatusText", Infralution.Localization.Wpf.CultureManager.UICulture), SmallBoldFont));
                    // This blank line is added to the document before the headings table, which
                    // holds both the header row and all data rows. It therefore appears between
                    // the overview and the whole sensor table.
                    Doc.Add(new Paragraph(" ")); //empty line

                    //Data - fill out the details above, followed by sensors that the user has stored
                    foreach (SensorManagementDisplayItemViewModel model in Models)
                    {
                        HeadingsTable.AddCell(new iTextSharp.text.Phrase(model.CompanyName, TableFont));
                        HeadingsTable.AddCell(new iTextSharp.text.Phrase(model.SiteName, TableFont));
                        // The sensor column shows the sensor address and name joined by a colon.
                        HeadingsTable.AddCell(new iTextSharp.text.Phrase(model.SensorToView.SensorAddress.ToString() + ":" + model.SensorToView.SensorName, TableFont));
                        HeadingsTable.AddCell(new iTextSharp.text.Phrase(model.SensorToView.ID, TableFont));
                        HeadingsTable.AddCell(new iTextSharp.text.Phrase(model.SiteContactName, TableFont));
                        HeadingsTable.AddCell(new iTextSharp.text.Phrase(model.SiteContactPhone, TableFont));
                        HeadingsTable.AddCell(new iTextSharp.text.Phrase(model.SiteContactEmail, TableFont));
                        HeadingsTable.AddCell(new iTextSharp.text.Phrase(model.CalibrationStatus, TableFont));
                    }
                    // The table is added only after all rows are filled, with eight cells per
                    // sensor matching the eight headings.
                    Doc.Add(HeadingsTable);
                    // Closing the document finishes the PDF and flushes it to the file stream.
                    Doc.Close();
                }
                catch
                {
                    System.Windows.MessageBox.Show(rm.GetString("FailedToCreateReportText", Infralution.Localization.Wpf.CultureManager.UICulture));
                }
            }

        }

        #endregion //commands

    }
}
