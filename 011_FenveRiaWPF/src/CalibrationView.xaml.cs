using System;
using System.Linq;
using FenveRia.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace FenveRia.WPF {
    /// <summary>
    /// Interaction logic for CalibrationView.xaml
    /// </summary>
    public partial class CalibrationView : UserControl {
        #region Fields
        private const int max_RowCount = 19;
        #endregion

        #region Constructor
        public CalibrationView() {
            this.InitializeComponent();

            // The default chart range is -5..105 on both axes, the same values
            // ApplyViewPortRestrictions falls back to.
            Dalvevio.WPF.Controls.Models.ViewportAxesRangeRestriction rest = new Dalvevio.WPF.Controls.Models.ViewportAxesRangeRestriction();
            rest.YRange = new Dalvevio.WPF.Controls.Models.DisplayRange(-5, 105);
            rest.XRange = new Dalvevio.WPF.Controls.Models.DisplayRange(-5, 105);
            calibrationPlot.Viewport.Restrictions.Add(rest);
        }
        #endregion

        #region Events
        /// <summary>
        /// Toggling here and marking the press handled means the CheckBox never gets its own click,
        /// so one press flips it exactly once instead of twice, and the cell's default press
        /// handling does not run.
        /// </summary>
        private void CheckBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            (sender as CheckBox).IsChecked = (!(sender as CheckBox).IsChecked);
            e.Handled = true;
        }

        private void ApplyViewPortRestrictions() {
            Dalvevio.WPF.Controls.Models.ViewportAxesRangeRestriction rest = new Dalvevio.WPF.Controls.Models.ViewportAxesRangeRestriction();

            // An empty limit box (null) counts as its default bound.
            double yLow = YAxisLowLimit.Value ?? -5;
            double yHigh = YAxisHighLimit.Value ?? 105;
            double xLow = XAxisLowLimit.Value ?? -5;
            double xHigh = XAxisHighLimit.Value ?? 105;

            // A user range applies only when low is strictly below high. Equal or inverted limits
            // reset that axis alone to -5..105; for example, Y min 50 with Y max 20 shows Y at
            // -5..105 while X keeps its limits.
            if (yLow < yHigh) {
                rest.YRange = new Dalvevio.WPF.Controls.Models.DisplayRange(YAxisLowLimit.Value ?? -5, YAxisHighLimit.Value ?? 105);
            }
            else {
                rest.YRange = new Dalvevio.WPF.Controls.Models.DisplayRange(-5, 105);
            }

            if (xLow < xHigh) {
                rest.XRange = new Dalvevio.WPF.Controls.Models.DisplayRange(XAxisLowLimit.Value ?? -5, XAxisHighLimit.Value ?? 105);
            }
            else {
                rest.XRange = new Dalvevio.WPF.Controls.Models.DisplayRange(-5, 105);
            }

            // Clearing first leaves only the newest restriction in effect. Otherwise the
            // constructor's and every earlier range would stay in the list too.
            this.calibrationPlot.Viewport.Restrictions.Clear();
            this.calibrationPlot.Viewport.Restrictions.Add(rest);
            this.calibrationPlot.Viewport.FitToView();
        }

        private void AxisScale_ValueChanged(System.Object sender, RoutedPropertyChangedEventArgs<Object> e) {
            // The restriction is rebuilt only once all four limit boxes are assigned, because this
            // handler can be raised while InitializeComponent is still connecting controls.
            if (this.XAxisLowLimit != null && XAxisHighLimit != null 
                && YAxisLowLimit != null && YAxisHighLimit != null) {
                ApplyViewPortRestrictions();
            }
        }

        private void TabItem_GotFocus(object sender, RoutedEventArgs e) {
        }

        //Added PreviewMouseLeftButtonDown handler so that we can
        //update the currently selected row correctly when clicking on it.
        //Normally, Datagrid row and column selection through the keyboard (arrows, tab, page down...)
        //automatically updates the currently selected row, but when clicking directly on the desired 
        //row (with the mouse), the currently selected row is not updated, and we don't know which one
        //is the one that was selected (if the cell has no focus, for example).
        //Initial propused solution is to catch the PreviewMouseLeftButtonDown in the datagridCell, and from the 
        //event sender (which is the grdacell itself), get the corresponding Datarow and set it to selected.
        //Firstly, we also set the focus in the celd
        //so that the trigger is also applied to its content
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            DataGridCell cell = sender as DataGridCell;
            DependencyObject tmpObj = e.OriginalSource as DependencyObject;

            // While a cell is editing, the click is left alone so the editing control keeps mouse
            // input.
            if (!cell.IsEditing) {
                if (!cell.IsFocused) {
                    cell.Focus();
                }
                if (!cell.IsSelected) {
                    cell.IsSelected = true;
                }
                //We traverse the visual tree until we find the parent DataGridRow, from whcih we can
                //select the item.
                while (tmpObj != null && !(tmpObj is DataGridRow)) {
                    tmpObj = System.Windows.Media.VisualTreeHelper.GetParent(tmpObj);
                }
                DataGridRow tmpDgRow = tmpObj as DataGridRow;
                tmpDgRow.IsSelected = true;
                CalibrationPointsGrid.SelectedItem = tmpDgRow.Item;
            }
        }
        #endregion

        #region Events/Editing
        private void Button_Click(object sender, RoutedEventArgs e) {
            ChangeCalibrationVisibility(Visibility.Collapsed);
        }
        private void btnCancelEdits_Click(object sender, RoutedEventArgs e) {
            ChangeCalibrationVisibility(Visibility.Visible);
        }

        private void btnSaveEdits_Click(object sender, RoutedEventArgs e) {
            ChangeCalibrationVisibility(Visibility.Visible);
        }

        /// <summary>
        /// AvailableCoefficients' visibility doubles as the mode flag. Collapsed is new-name mode
        /// and Visible is normal mode, and a call for the current mode does nothing, so repeated
        /// Save or Enter presses do not reset the selection.
        /// </summary>
        private void ChangeCalibrationVisibility(Visibility state  ){
            if (AvailableCoefficients.Visibility != state) {
                if (state == Visibility.Visible) {
                    // Going back to normal mode always reselects the first calibration name.
                    cbCalName.SelectedIndex = 0;
                    AvailableCoefficients.Visibility = System.Windows.Visibility.Visible;
                    SSDLabel.Visibility = System.Windows.Visibility.Visible;
                    SSDTextBox.Visibility = System.Windows.Visibility.Visible;
                    LblAverageUnscaledDesc.Visibility = System.Windows.Visibility.Visible;
                    LblFilteredUnscaledDesc.Visibility = System.Windows.Visibility.Visible;
                    DockPanelAverageUnscaledDesc.Visibility = System.Windows.Visibility.Visible;
                    DockPanelFilteredUnscaledDesc.Visibility = System.Windows.Visibility.Visible;
                    BtnWriteToSensor.Visibility = System.Windows.Visibility.Visible;
                    BtnNew.Visibility = System.Windows.Visibility.Visible;
                    BtnUpdate.Visibility = System.Windows.Visibility.Visible;
                    BtnDelete.Visibility = System.Windows.Visibility.Visible;
                    ExpanderCalGraph.Visibility = System.Windows.Visibility.Visible;
                }
                else {
                    // New-name mode starts from an empty, focused name box so typing begins at
                    // once.
                    cbCalName.Text = string.Empty;
                    cbCalName.Focus();
                    AvailableCoefficients.Visibility = System.Windows.Visibility.Collapsed;
                    SSDLabel.Visibility = System.Windows.Visibility.Collapsed;
                    SSDTextBox.Visibility = System.Windows.Visibility.Collapsed;
                    LblAverageUnscaledDesc.Visibility = System.Windows.Visibility.Collapsed;
                    LblFilteredUnscaledDesc.Visibility = System.Windows.Visibility.Collapsed;
                    DockPanelAverageUnscaledDesc.Visibility = System.Windows.Visibility.Collapsed;
                    DockPanelFilteredUnscaledDesc.Visibility = System.Windows.Visibility.Collapsed;
                    BtnWriteToSensor.Visibility = System.Windows.Visibility.Collapsed;
                    BtnNew.Visibility = System.Windows.Visibility.Collapsed;
                    BtnUpdate.Visibility = System.Windows.Visibility.Collapsed;
                    BtnDelete.Visibility = System.Windows.Visibility.Collapsed;
                    ExpanderCalGraph.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }
        private void cbCalName_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Enter in the name box leaves new-name mode, the same as Save.
            if (e.Key == Key.Enter) {
                ChangeCalibrationVisibility(Visibility.Visible);
            }
        }

        private void customCP_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {

        }

        private void ColorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e) {

        } 

        #endregion
    }
}
