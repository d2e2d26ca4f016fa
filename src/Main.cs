namespace WindowsFormsApplication1 {
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Main class for the application
    /// </summary>
    public partial class Main : Form {

        /// <summary>
        /// Pauses the timer3 refresh while the unit changes, so a timer tick cannot redraw the GPS
        /// text between the settings update and the rerender; always re-enabled at the end.
        /// </summary>
        private void AltitudecomboBox_SelectedIndexChanged(object sender, EventArgs e) {
            timer3_active = false;
            // SelectedItem as string gives null for a non-string item, which is then stored in the
            // settings.
            param_user.altitude = altitudecomboBox.SelectedItem as string;
            if (Navigations.Count > 0) { // To avoid an error message before getting any route (in other hand you will be able to show the height reference before getting any route)
                this.update_text_box_GPS(this.Navigations);
                this.progressBarGPS.Visible = false;
            }
            timer3_active = true;
        }

        private void DistancecomboBox_SelectedValueChanged(object sender, EventArgs e) {
            timer3_active = false;
            // Same flow as the altitude handler: pause refresh, store the unit, rerender only when
            // a route exists.
            param_user.distance = distancecomboBox.SelectedItem as string;
            if (Navigations.Count > 0) {
                this.update_text_box_GPS(this.Navigations);
                this.progressBarGPS.Visible = false;
            }
            timer3_active = true;
        }
    }
}
