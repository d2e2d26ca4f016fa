/*
 * Rebuilds the wording of the main form in French or English and records the choice in
 * param_user.language. One method does all of it. It clears the timer3_active flag and rewrites
 * captions and tooltips. For every option list it saves the selected index, clears the items,
 * refills them in the new language and writes the index back. The saved index keeps its meaning
 * only because each list has the same number and order of entries in both languages. Unit values
 * stored in param_user are mapped from either spelling to the target language, and the flag is set
 * again on the last line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;
using System.Threading;
using System.Security.Cryptography;

namespace WindowsFormsApplication1
{
    // ################################################################ //
    // # --------------------------- MAIN --------------------------- # //
    // ################################################################ //
    public partial class Main : Form
    {
        /// <summary>
        /// Any value other than the exact string "Francais" selects English, including null or a
        /// French name spelled differently. The method reads param_user for the time zone, altitude
        /// and distance. It also reads the current text of several status labels to decide whether
        /// to rewrite them, so it can be called at any time to switch back and forth.
        /// </summary>
        private void Switch_to_Language(string language)
        {
            // Held false for the whole rebuild and set true again only on the last line. If any
            // step throws, for example an out-of-range SelectedIndex, the flag stays false.
            timer3_active = false;
            // The time zone text comes from param_user unchanged in both languages. It is not
            // translated.
            timezonecomboBox.Text = param_user.timezone;

            // The comparison is exact and case-sensitive, so "francais" or "Français" falls
            // through to the English branch.
            if (language == "Francais")
            {
                // Storing the name here keeps param_user in step with the language now shown.
                param_user.language = "Francais";
                // label5 and label6 are swapped: French shows label6 and hides label5, the reverse
                // of the English branch.
                label5.Visible = false;
                label6.Visible = true;

                // These checks look for English wording on the device labels. When one matches,
                // the setter receives the English key "Disconnected" and its own code decides the
                // displayed text. This method never writes these labels' text directly.
                if (Device_upgrade_label4.Text == "Disconnected")
                {
                    Set_Connected_Device_ID_Label4("Disconnected");
                }
                // A label showing "Please update" also gets the same "Disconnected" call as the
                // line above.
                if (Device_upgrade_label4.Text == "Please update")
                {
                    Set_Connected_Device_ID_Label4("Disconnected");
                }
                // Device_upgrade_label2 has its own setter. Only the disconnected wording is
                // handled here; any other text is left untouched.
                if (Device_upgrade_label2.Text == "Disconnected")
                {
                    Set_DevUpgrade_Label2("Disconnected");
                }

                // From here on, plain captions are assigned directly. They carry no selection
                // state, so the order of these assignments does not matter.
                dataGridViewTextBoxColumn2.HeaderText = "  Nom du waypoint";
                // Tab pages are addressed by position, so tabControl needs at least four pages in
                // this order: GPS data, setup, upgrade, about. With fewer pages the indexer
                // throws.
                tabControl.TabPages[0].Text = "Données GPS";
                tabControl.TabPages[1].Text = "Paramètres NS-START Pocket V2";
                tabControl.TabPages[2].Text = "Mise à jour du produit";
                tabControl.TabPages[3].Text = "Enregistrement & A propos";
                // Only the Text of these buttons changes in this method.
                GPS_readdevice_button.Text = "Extraire les données GPS du NS-START Pocket V2";
                GPS_erasedevice_button.Text = "Effacer les données GPS dans le NS-START Pocket V2";
                GPS_openfile_button.Text = "Ouvrir un fichier";
                GPS_savetofile_button.Text = "Sauver un fichier";
                GPS_print_button.Text = "Imprimer";
                GPS_exportgoogle_button.Text = "Exporter";
                Timezone_label.Text = "Fuseau horaire";

                Altitude_label.Text = "Altitude";
                Distance_label.Text = "Distance";
                Device_upgrade_label1.Text = "Dongle USB";
                // Unlike the device labels, the USB status is translated here. The English text is
                // swapped for the French one through Set_Text_labelUSB_connectivity, and any other
                // text is kept as it is.
                if (labelUSB_connectivity.Text == "Disconnected")
                {
                    Set_Text_labelUSB_connectivity("Déconnecté");
                }
                // Two separate ifs are enough because at most one of the two texts can match.
                if (labelUSB_connectivity.Text == "Connected")
                {
                    Set_Text_labelUSB_connectivity("Connecté");
                }
                label1.Text = "Bluetooth";

                // The raw stored values are shown first. The switches below replace them only for
                // the four known spellings, so an unknown unit string stays on screen unchanged.
                altitudecomboBox.Text = param_user.altitude;
                distancecomboBox.Text = param_user.distance;

                toolTip1.SetToolTip(Timezone_label, "Sélection de votre fuseau horaire pour la synchronisation de l'heure GPS UTC");
                toolTip1.SetToolTip(Distance_label, "Sélection de l'unité à afficher pour les données GPS");
                toolTip1.SetToolTip(Altitude_label, "Sélection de l'unité à afficher pour les données GPS");

                // button13 and button1 get captions for loading the device image and the USB
                // dongle image; only their text is set.
                button13.Text = "Chargement fichier pour mise à jour";
                button1.Text = "Chargement fichier pour mise à jour du dongle USB";
                Device_upgrade_label3.Text = "LORVATRA NS-START Pocket V2";


                // Both spellings map to the French word, so a value saved while English was active
                // still displays correctly. For example, "Feet" becomes "Pieds". Only the shown
                // text changes; param_user.altitude itself is not rewritten.
                switch (param_user.altitude)
                {
                    case "Meters":
                    case "Mètres":
                        altitudecomboBox.Text = "Mètres";
                        break;
                    case "Feet":
                    case "Pieds":
                        altitudecomboBox.Text = "Pieds";
                        break;
                }
                // Same mapping for distance: "Nautical Miles" or "Miles Nautiques" both give
                // "Miles Nautiques". Any other stored value keeps the raw text set above.
                switch (param_user.distance)
                {
                    case "Meters":
                    case "Mètres":
                        distancecomboBox.Text = "Mètres";
                        break;
                    case "Nautical Miles":
                    case "Miles Nautiques":
                        distancecomboBox.Text = "Miles Nautiques";
                        break;
                }

                // Clearing Items drops the selection, so the index is read first and assigned
                // again once the new entries are in. Index -1, meaning no selection, passes
                // through unchanged. The restored index means the same declination only because
                // the English list has the same 91 entries in the same order.
                int comboBoxMagVar_SaveSelection = comboBoxMagVar.SelectedIndex;
                comboBoxMagVar.Items.Clear();
                labelMAGVAR.Text = "Déclinaison magnétique";
                // For N = 45 this builds N West entries, then "0", then N East entries, 2N+1
                // items in all, with "0 degré" at index N. For example, N = 3 gives West 3,
                // 2, 1, 0, East 1, 2, 3, with 0 at index 3.
                for (int i = 45; i > 1; i--)
                {
                    // The loop stops before 1 because the singular forms for 1 and 0 degrees are
                    // added by hand just below.
                    comboBoxMagVar.Items.Add(i + " degrés Ouest");
                }
                comboBoxMagVar.Items.Add("1 degré Ouest");
                comboBoxMagVar.Items.Add("0 degré");
                comboBoxMagVar.Items.Add("1 degré Est");
                for (int i = 2; i <= 45; i++)
                {
                    comboBoxMagVar.Items.Add(i + " degrés Est");
                }
                // With 91 entries, index k shows 45 − k degrees West for k below 45 and k − 45
                // degrees East for k above 45. For example, index 40 is "5 degrés Ouest" and index
                // 50 is "5 degrés Est".
                comboBoxMagVar.SelectedIndex = comboBoxMagVar_SaveSelection;
                toolTip1.SetToolTip(labelMAGVAR, "Parce que la déclinaison magnétique varie en fonction de la position géographique sur la planète, ce paramètre permet d'ajuster la compensation à effectuter pour obtenir une parfaite synchronisation entre les fonctions GPS et le compas magnétique");
                toolTip1.SetToolTip(comboBoxMagVar, "Parce que la déclinaison magnétique varie en fonction de la position géographique sur la planète, ce paramètre permet d'ajuster la compensation à effectuter pour obtenir une parfaite synchronisation entre les fonctions GPS et le compas magnétique");


                // Same save, clear, refill and restore sequence as the declination list.
                int comboBoxDevOffset_SaveSelection = comboBoxDevOffset.SelectedIndex;
                comboBoxDevOffset.Items.Clear();
                labelDEVOffset.Text = "Angle d'installation du produit";
                // The loop runs from −179 up to −2, which is 178 entries. The singular −1, 0 and
                // +1 are then added by hand.
                for (int i = -179; i < -1; i++)
                {
                    comboBoxDevOffset.Items.Add(i + " degrés");
                }
                comboBoxDevOffset.Items.Add("-1 degré");
                comboBoxDevOffset.Items.Add("0 degré");
                comboBoxDevOffset.Items.Add("+1 degré");
                // Positive values get an explicit plus sign in front; negative ones carry the
                // minus from the integer itself.
                for (int i = 2; i <= 180; i++)
                {
                    comboBoxDevOffset.Items.Add("+" + i + " degrés");
                }
                // The list has 360 entries from −179 to +180, and index k means k − 179 degrees.
                // So index 0 is −179, index 179 is 0 and index 359 is +180. The English list uses
                // the same layout, so the restored index keeps its value.
                comboBoxDevOffset.SelectedIndex = comboBoxDevOffset_SaveSelection;
                toolTip1.SetToolTip(labelDEVOffset, "Si votre NS-START Pocket V2 n’est pas installé dans l’axe du bateau, vous pouvez compenser ce décalage à l'aide de ce paramètre");
                toolTip1.SetToolTip(comboBoxDevOffset, "Si votre NS-START Pocket V2 n’est pas installé dans l’axe du bateau, vous pouvez compenser ce décalage à l'aide de ce paramètre");

                // The distances come from a float counter stepping by 0.1, so each value is a sum
                // of repeated additions, not an exact multiple. The exact entry count therefore
                // depends on rounding in that sum. Both language branches run identical loops,
                // which keeps the saved index on the same distance.
                int comboBoxSLDOffset_SaveSelection = comboBoxSLDOffset.SelectedIndex;
                comboBoxSLDOffset.Items.Clear();
                labelSLD.Text = "Offset pour la distance à la ligne";
                // The singular "mètre" is used for values below 2. The loop test compares the
                // accumulated float, widened to double, against 2.
                for (float i = 0f; i < 2d; i = i + 0.1f)
                {
                    // Math.Round(i, 1) widens the float to double and rounds to one decimal, so a
                    // sum slightly off 0.3 is shown as 0.3. String concatenation formats the
                    // double with the current culture, so the decimal separator may be a comma.
                    comboBoxSLDOffset.Items.Add(Math.Round(i, 1) + " mètre");
                }
                // The second loop starts again at exactly 2 instead of continuing the first
                // counter. Its upper bound of 20.1 leaves room, so a value near 20 that has
                // drifted slightly upward is still included.
                for (float i = 2f; i <= 20.1; i = i + 0.1f)
                {
                    comboBoxSLDOffset.Items.Add(Math.Round(i, 1) + " mètres");
                }

                // Throws ArgumentOutOfRangeException if the saved index is not below the new item
                // count; -1 is accepted.
                comboBoxSLDOffset.SelectedIndex = comboBoxSLDOffset_SaveSelection;
                toolTip1.SetToolTip(labelSLD, "Correspond à la distance entre l’avant du bateau et le NS-START Pocket V2");
                toolTip1.SetToolTip(comboBoxSLDOffset, "Correspond à la distance entre l’avant du bateau et le NS-START Pocket V2");

                // Each of the two sensitivity lists has three entries, so indices 0, 1 and 2 keep
                // the same level across languages.
                int comboBoxCOG_Sensitivity_SaveSelection = comboBoxCOG_Sensitivity.SelectedIndex;
                comboBoxCOG_Sensitivity.Items.Clear();
                labelCOG_Sensitivity.Text = "Sensibilité du cap GPS";
                // AddRange adds the array's strings to the list's own collection, so a later
                // change to this local array would not alter the items.
                string[] COG_Sensitivity_item = { "Lo: Sensibilité faible", "Med: Sensibilité moyenne", "Hi: Sensibilité élevée" };
                comboBoxCOG_Sensitivity.Items.AddRange(COG_Sensitivity_item);
                comboBoxCOG_Sensitivity.SelectedIndex = comboBoxCOG_Sensitivity_SaveSelection;
                toolTip1.SetToolTip(labelCOG_Sensitivity, "Permet le réglage de la sensibilité de l'affichage du cap GPS");
                toolTip1.SetToolTip(comboBoxCOG_Sensitivity, "Permet le réglage de la sensibilité de l'affichage du cap GPS");
                int comboBoxSpeedSensitivity_SaveSelection = comboBoxSpeedSensitivity.SelectedIndex;
                comboBoxSpeedSensitivity.Items.Clear();
                labelSPE_Sensitivity.Text = "Sensibilité vitesse";
                string[] Speed_Sensitivity_item = { "Lo: Sensibilité faible", "Med: Sensibilité moyenne", "Hi: Sensibilité élevée" };
                comboBoxSpeedSensitivity.Items.AddRange(Speed_Sensitivity_item);
                comboBoxSpeedSensitivity.SelectedIndex = comboBoxSpeedSensitivity_SaveSelection;
                toolTip1.SetToolTip(labelSPE_Sensitivity, "Permet le réglage de la sensibilité de l'affichage de la vitesse");
                toolTip1.SetToolTip(comboBoxSpeedSensitivity, "Permet le réglage de la sensibilité de l'affichage de la vitesse");
                // Eight entries from 3 to 10 seconds, so index k means k + 3 seconds; index 2 is 5
                // seconds.
                int comboBoxSpeedAverageTime_SaveSelection = comboBoxSpeedAverageTime.SelectedIndex;
                comboBoxSpeedAverageTime.Items.Clear();
                labelSpeedAverage.Text = "Temps pour le calcul de la vitesse maximum";
                toolTip1.SetToolTip(comboBoxSpeedAverageTime, "Sélection du temps pour le calcul de la vitesse maximum moyenne affichée dans l'écran information");
                string[] Speed_Avg_Time = { "3 secondes", "4 secondes", "5 secondes", "6 secondes", "7 secondes", "8 secondes", "9 secondes", "10 secondes" };
                comboBoxSpeedAverageTime.Items.AddRange(Speed_Avg_Time);
                comboBoxSpeedAverageTime.SelectedIndex = comboBoxSpeedAverageTime_SaveSelection;
                toolTip1.SetToolTip(labelSpeedAverage, "Sélection du temps pour le calcul de la vitesse maximum moyenne affichée dans l'écran information");
                toolTip1.SetToolTip(comboBoxSpeedAverageTime, "Sélection du temps pour le calcul de la vitesse maximum moyenne affichée dans l'écran information");
                // Index 0 turns the bar graph off, and index k from 1 to 5 means k degrees per
                // brick.
                int comboBoxBarGraph_SaveSelection = comboBoxBarGraph.SelectedIndex;
                comboBoxBarGraph.Items.Clear();
                labelBarGraph.Text = "Résolution du Bargraphe central";
                string[] BarGraph_item = { "OFF", "1 degré", "2 degrés", "3 degrés", "4 degrés", "5 degrés" };
                comboBoxBarGraph.Items.AddRange(BarGraph_item);
                comboBoxBarGraph.SelectedIndex = comboBoxBarGraph_SaveSelection;
                toolTip1.SetToolTip(labelBarGraph, "Sélection de la résolution pour chaque brique affichée dans le bargraphe central");
                toolTip1.SetToolTip(comboBoxBarGraph, "Sélection de la résolution pour chaque brique affichée dans le bargraphe central");

                // All four waypoint indices are saved before any list is cleared. They are
                // restored only after all four lists are refilled.
                int comboBoxWPheading_SaveSelection = comboBoxWPheading.SelectedIndex;
                int comboBoxWPspeed_SaveSelection = comboBoxWPspeed.SelectedIndex;
                int comboBoxWPdistance_SaveSelection = comboBoxWPdistance.SelectedIndex;
                int comboBoxWPDiffheading_SaveSelection = comboBoxWPDiffheading.SelectedIndex;
                comboBoxWPheading.Items.Clear();
                comboBoxWPspeed.Items.Clear();
                comboBoxWPdistance.Items.Clear();
                comboBoxWPDiffheading.Items.Clear();
                groupBoxWP.Text = "Menu Waypoint : durées d'affichage";
                // One array fills all four lists. Index 0 is OFF, and index k means k seconds, up
                // to 10.
                string[] wp_time = { "OFF", "1 sec", "2 sec", "3 sec", "4 sec", "5 sec", "6 sec", "7 sec", "8 sec", "9 sec", "10 sec" };
                comboBoxWPheading.Items.AddRange(wp_time);
                comboBoxWPspeed.Items.AddRange(wp_time);
                comboBoxWPdistance.Items.AddRange(wp_time);
                // This line also holds the first of the four restores, the heading selection.
                comboBoxWPDiffheading.Items.AddRange(wp_time); comboBoxWPheading.SelectedIndex = comboBoxWPheading_SaveSelection;
                comboBoxWPspeed.SelectedIndex = comboBoxWPspeed_SaveSelection;
                comboBoxWPdistance.SelectedIndex = comboBoxWPdistance_SaveSelection;
                comboBoxWPDiffheading.SelectedIndex = comboBoxWPDiffheading_SaveSelection;
                labelHeading.Text = "Cap";
                labelDiffHeading.Text = "Diff. Cap";
                labelSpeed.Text = "Vitesse";
                labelDistance.Text = "Distance";
                toolTip1.SetToolTip(groupBoxWP, "Si toutes les durées selectionées sont nulles, le mode Waypoint est désactivé");
                toolTip1.SetToolTip(comboBoxWPheading, "Durée d'affichage du cap vers le point GPS cible en mode Waypoint");
                toolTip1.SetToolTip(comboBoxWPDiffheading, "Durée d'affichage de la différence de cap vers le point GPS cible en mode Waypoint");
                toolTip1.SetToolTip(comboBoxWPspeed, "Durée d'affichage de la vitesse de rapprochement vers le point GPS cible en mode Waypoint");
                toolTip1.SetToolTip(comboBoxWPdistance, "Durée d'affichage de la distance vers le point GPS cible en mode Waypoint");
                toolTip1.SetToolTip(labelHeading, "Durée d'affichage du cap vers le point GPS cible en mode Waypoint");
                toolTip1.SetToolTip(labelDiffHeading, "Durée d'affichage de la différence de cap vers le point GPS cible en mode Waypoint");
                toolTip1.SetToolTip(labelSpeed, "Durée d'affichage de la vitesse de rapprochement vers le point GPS cible en mode Waypoint");
                toolTip1.SetToolTip(labelDistance, "Durée d'affichage de la distance vers le point GPS cible en mode Waypoint");

                // The calibration list is not rebuilt to a fixed size. Whether the third choice
                // exists depends on how many items the list holds on entry, so it survives a
                // language switch only if it was already there.
                int comboBoxCalib_SaveSelection = comboBoxCalib.SelectedIndex;
                labelCalib.Text = "Calibrage du compas";
                // Exactly three items keeps three. Any other count, including 0, 1 or 2, yields
                // the two-item list.
                if (comboBoxCalib.Items.Count == 3)
                {
                    string[] Calibration_item_temp3 = { "Calibrage d'origine LORVATRA", "Lancement du calibrage manuel à la prochaine mise en route", "Calibrage utilisateur manuel" };
                    comboBoxCalib.Items.Clear();
                    comboBoxCalib.Items.AddRange(Calibration_item_temp3);
                }
                else
                {
                    string[] Calibration_item_temp2 = { "Calibrage d'origine LORVATRA", "Lancement du calibrage manuel à la prochaine mise en route" };
                    comboBoxCalib.Items.Clear();
                    comboBoxCalib.Items.AddRange(Calibration_item_temp2);
                }
                // When the count on entry was 2 or 3, the branch above keeps it unchanged, so the
                // saved index stays inside the new list.
                comboBoxCalib.SelectedIndex = comboBoxCalib_SaveSelection;
                toolTip1.SetToolTip(labelCalib, "Permet de choisir si le compas magnétique utilise les valeurs d'usine ou utilisateur suite à un calibrage manuel, ou de lancer une procédure de calibrage lors de la prochaine mise en route du NS-START Pocket V2");
                toolTip1.SetToolTip(comboBoxCalib, "Permet de choisir si le compas magnétique utilise les valeurs d'usine ou utilisateur suite à un calibrage manuel, ou de lancer une procédure de calibrage lors de la prochaine mise en route du NS-START Pocket V2");

                int comboBoxLoggerGPS_SaveSelection = comboBoxLoggerGPS.SelectedIndex;
                comboBoxLoggerGPS.Items.Clear();
                labelLoggerGPS.Text = "Trace GPS : temps entre chaque point et déclenchement";
                // Builds one entry per second, from 1 up to 30, so index k means k+1 seconds.
                for (int i = 1; i <= 30; i++)
                {
                    comboBoxLoggerGPS.Items.Add(i + " sec");
                }
                comboBoxLoggerGPS.SelectedIndex = comboBoxLoggerGPS_SaveSelection;
                toolTip1.SetToolTip(labelLoggerGPS, "Permet de définir le temps entre chaque point GPS et la condition de déclenchement de l'enregistrement");
                toolTip1.SetToolTip(comboBoxLoggerGPS, "Permet de définir le temps entre chaque point GPS enregistré");

                // Three start conditions: index 0 is no record, 1 is always on, 2 starts at the
                // end of the countdown. The English list keeps that order.
                int comboBoxLoggerGPScondition_SaveSelection = comboBoxLoggerGPScondition.SelectedIndex;
                comboBoxLoggerGPScondition.Items.Clear();
                string[] LoggerGPScondition_item = { "Pas d'enregistrement", "Enregistrement trace GPS toujours active", "Enregistrement trace GPS sur fin du compte à rebours" };
                comboBoxLoggerGPScondition.Items.AddRange(LoggerGPScondition_item);
                comboBoxLoggerGPScondition.SelectedIndex = comboBoxLoggerGPScondition_SaveSelection;
                toolTip1.SetToolTip(comboBoxLoggerGPScondition, "Permet de définir si la trace GPS est désactivée, commence automatiquement à la mise en route du produit ou bien lorsque le compte à rebours passe par 0:00 (la couverture satellite doit être suffisante)");

                buttonsetuploadfromdevice.Text = "Extraire les paramètres du NS-START Pocket V2";
                buttonsetupsavetodevice.Text = "Sauver les paramètres dans le NS-START Pocket V2";

                // The unit lists are refilled from the fields item_altitude_french and
                // item_distance_french. This happens after the displayed text was already chosen
                // above.
                altitudecomboBox.Items.Clear();
                altitudecomboBox.Items.AddRange(item_altitude_french);
                distancecomboBox.Items.Clear();
                distancecomboBox.Items.AddRange(item_distance_french);

                // Two entries: index 0 is the magnetic heading and index 1 is the GPS course over
                // ground, in both languages.
                int comboBoxMAGGPS_Head_SaveSelection = comboBoxMAGGPS_Head.SelectedIndex;
                comboBoxMAGGPS_Head.Items.Clear();
                labelMAGGPS_Head.Text = "Enregistrement cap trace GPS";
                string[] title_MAGGPSHead = { "Cap magnétique", "Cap GPS (COG)" };
                comboBoxMAGGPS_Head.Items.AddRange(title_MAGGPSHead);
                comboBoxMAGGPS_Head.SelectedIndex = comboBoxMAGGPS_Head_SaveSelection;
                toolTip1.SetToolTip(labelMAGGPS_Head, "Permet de choisir si l'affichage du cap se base sur le cap magnétique ou le cap GPS");
                toolTip1.SetToolTip(comboBoxMAGGPS_Head, "Permet de choisir si l'affichage du cap se base sur le cap magnétique ou le cap GPS");

                // The same size is applied in both branches.
                helpToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
                helpToolStripMenuItem.Text = "Mode d'emploi";
                labelTIMactivateSLD.Text = "SLD affiché sur démarrage chrono";
                // The index is saved before this Text assignment, which can change the selection.
                int comboBoxlabelTIMactivateSLD_SaveSelection = comboBoxlabelTIMactivateSLD.SelectedIndex;
                // Setting Text while the old items are still present can move the selection to a
                // matching entry. That is why the index was captured on the line above.
                comboBoxlabelTIMactivateSLD.Text = "Désactivé";
                toolTip1.SetToolTip(labelTIMactivateSLD, "Permet d'activer ou de désactiver l'affichage de la distance à la ligne lorsque le chrono est enclenché");
                // After the clear, the two new entries are Désactivé at index 0 and Activé at
                // index 1, and the saved index is written back.
                comboBoxlabelTIMactivateSLD.Items.Clear();
                string[] TIMactivateSLD_item = { "Désactivé", "Activé" };
                comboBoxlabelTIMactivateSLD.Items.AddRange(TIMactivateSLD_item);
                comboBoxlabelTIMactivateSLD.SelectedIndex = comboBoxlabelTIMactivateSLD_SaveSelection;

                // The group box captions have no linked state and close the French branch.
                groupBoxInfoScreen.Text = "Ecran d'information: Intervalle de temps";
                groupBoxGPSLogger.Text = "Paramètres trace GPS";
                groupBoxRunScreen.Text = "Ecran navigation RUN";
                groupBoxStartScreen.Text = "Ecran départ START";
            }
            else
            {
                // Reached for every value other than "Francais", so the stored language becomes
                // "English" whatever string was passed.
                param_user.language = "English";

                // The label pair is flipped back: label5 shown, label6 hidden.
                label6.Visible = false;
                label5.Visible = true;

                // Mirror of the French checks. Here the French wordings are looked for, and the
                // setter again receives the English key "Disconnected".
                if (Device_upgrade_label4.Text == "Déconnecté")
                {
                    Set_Connected_Device_ID_Label4("Disconnected");
                }
                // This branch compares "Mettre à jour", while the French branch compares "Please
                // update". Both routes pass "Disconnected".
                if (Device_upgrade_label4.Text == "Mettre à jour")
                {
                    Set_Connected_Device_ID_Label4("Disconnected");
                }
                if (Device_upgrade_label2.Text == "Déconnecté")
                {
                    Set_DevUpgrade_Label2("Disconnected");
                }

                dataGridViewTextBoxColumn2.HeaderText = "    Waypoint name";
                tabControl.TabPages[0].Text = "GPS Data";
                tabControl.TabPages[1].Text = "NS-START Pocket V2 Setup";
                tabControl.TabPages[2].Text = "Device upgrade";
                tabControl.TabPages[3].Text = "About & registration";
                GPS_readdevice_button.Text = "Read GPS data from the NS-START Pocket V2";
                GPS_erasedevice_button.Text = "Erase GPS data stored in the NS-START Pocket V2";
                GPS_openfile_button.Text = "Open file";
                GPS_savetofile_button.Text = "Save to file";
                GPS_print_button.Text = "Print";
                GPS_exportgoogle_button.Text = "Export";
                Timezone_label.Text = "Timezone";
                Altitude_label.Text = "Altitude";
                Distance_label.Text = "Distance";
                Device_upgrade_label1.Text = "USB Dongle";
                // The USB status text is translated back to English directly, mirroring the French
                // branch.
                if (labelUSB_connectivity.Text == "Déconnecté")
                {
                    Set_Text_labelUSB_connectivity("Disconnected");
                }
                if (labelUSB_connectivity.Text == "Connecté")
                {
                    Set_Text_labelUSB_connectivity("Connected");
                }
                label1.Text = "Bluetooth";

                toolTip1.SetToolTip(Timezone_label, "Enter your timezone for GPS UTC time synchronization");
                toolTip1.SetToolTip(Distance_label, "GPS data display set accordingly");
                toolTip1.SetToolTip(Altitude_label, "GPS data display set accordingly");
                button13.Text = "Load Device image file";
                button1.Text = "Load USB Dongle image file";
                Device_upgrade_label3.Text = "LORVATRA NS-START Pocket V2";

                // In this branch only the switches set these texts. There is no earlier assignment
                // of the raw stored value, so an unrecognised unit leaves whatever text the box
                // already had.
                switch (param_user.altitude)
                {
                    case "Meters":
                    case "Mètres":
                        altitudecomboBox.Text = "Meters";
                        break;
                    case "Feet":
                    case "Pieds":
                        altitudecomboBox.Text = "Feet";
                        break;
                }
                switch (param_user.distance)
                {
                    case "Meters":
                    case "Mètres":
                        distancecomboBox.Text = "Meters";
                        break;
                    case "Nautical Miles":
                    case "Miles Nautiques":
                        distancecomboBox.Text = "Nautical Miles";
                        break;
                }

                // The declination list is built on three compact lines with the direction word
                // first. Its count and order match the French list: 91 entries with 0 at index 45.
                int comboBoxMagVar_SaveSelection = comboBoxMagVar.SelectedIndex;
                comboBoxMagVar.Items.Clear();
                labelMAGVAR.Text = "Magnetic variation";
                for (int i = 45; i > 1; i--) { comboBoxMagVar.Items.Add("West " + i + " degrees"); }
                comboBoxMagVar.Items.Add("West 1 degree"); comboBoxMagVar.Items.Add("0 degree"); comboBoxMagVar.Items.Add("East 1 degree");
                for (int i = 2; i <= 45; i++) { comboBoxMagVar.Items.Add("East " + i + " degrees"); }
                comboBoxMagVar.SelectedIndex = comboBoxMagVar_SaveSelection;
                toolTip1.SetToolTip(labelMAGVAR, "The magnetic variation varies with respect to the geographic position; the NS-START Pocket V2 can be adjusted according to your specific location");
                toolTip1.SetToolTip(comboBoxMagVar, "The magnetic variation varies with respect to the geographic position; the NS-START Pocket V2 can be adjusted according to your specific location");

                // Same 360-entry layout as the French list, with index k meaning k − 179 degrees.
                int comboBoxDevOffset_SaveSelection = comboBoxDevOffset.SelectedIndex;
                comboBoxDevOffset.Items.Clear();
                labelDEVOffset.Text = "Product installation offset";
                for (int i = -179; i < -1; i++)
                {
                    comboBoxDevOffset.Items.Add(i + " degrees");
                }
                comboBoxDevOffset.Items.Add("-1 degree");
                comboBoxDevOffset.Items.Add("0 degree");
                comboBoxDevOffset.Items.Add("+1 degree");
                for (int i = 2; i <= 180; i++)
                {
                    comboBoxDevOffset.Items.Add("+" + i + " degrees");
                }
                comboBoxDevOffset.SelectedIndex = comboBoxDevOffset_SaveSelection;
                toolTip1.SetToolTip(labelDEVOffset, "If the NS-START Pocket V2 isn’t facing the same direction as the boat you can compensate the difference with this parameter");
                toolTip1.SetToolTip(comboBoxDevOffset, "If the NS-START Pocket V2 isn’t facing the same direction as the boat you can compensate the difference with this parameter");


                // English uses "meters" for every value. The two loops are identical to the French
                // ones, so the entry count and the index-to-distance mapping match.
                int comboBoxSLDOffset_SaveSelection = comboBoxSLDOffset.SelectedIndex;
                comboBoxSLDOffset.Items.Clear();
                labelSLD.Text = "Start line distance offset";
                for (float i = 0f; i < 2d; i = i + 0.1f)
                {
                    comboBoxSLDOffset.Items.Add(Math.Round(i, 1) + " meters");
                }
                for (float i = 2f; i <= 20.1; i = i + 0.1f)
                {
                    comboBoxSLDOffset.Items.Add(Math.Round(i, 1) + " meters");
                }
                comboBoxSLDOffset.SelectedIndex = comboBoxSLDOffset_SaveSelection;
                toolTip1.SetToolTip(labelSLD, "Corresponds to the distance from the front of the boat to the NS-START Pocket V2");
                toolTip1.SetToolTip(comboBoxSLDOffset, "Corresponds to the distance from the front of the boat to the NS-START Pocket V2");

                int comboBoxCOG_Sensitivity_SaveSelection = comboBoxCOG_Sensitivity.SelectedIndex;
                comboBoxCOG_Sensitivity.Items.Clear();

                labelCOG_Sensitivity.Text = "GPS Heading sensitivity";

                string[] COG_Sensitivity_item = { "Lo: Low sensitivity", "Med: Medium sensitivity ", "Hi: High sensitivity" };
                comboBoxCOG_Sensitivity.Items.AddRange(COG_Sensitivity_item);
                comboBoxCOG_Sensitivity.SelectedIndex = comboBoxCOG_Sensitivity_SaveSelection;
                toolTip1.SetToolTip(labelCOG_Sensitivity, "The NS-START Pocket V2 will switch automatically to the selected mode at the end of the timer down-counting");
                toolTip1.SetToolTip(comboBoxCOG_Sensitivity, "The NS-START Pocket V2 will switch automatically to the selected mode at the end of the timer down-counting");

                int comboBoxSpeedSensitivity_SaveSelection = comboBoxSpeedSensitivity.SelectedIndex;
                comboBoxSpeedSensitivity.Items.Clear();
                labelSPE_Sensitivity.Text = "Speed sensitivity";
                string[] Speed_Sensitivity_item = { "Lo: Low sensitivity", "Med: Medium sensitivity ", "Hi: High sensitivity" };
                comboBoxSpeedSensitivity.Items.AddRange(Speed_Sensitivity_item);
                comboBoxSpeedSensitivity.SelectedIndex = comboBoxSpeedSensitivity_SaveSelection;
                toolTip1.SetToolTip(labelSPE_Sensitivity, "Set the time for the average speed calculation displayed on the RUN screen");
                toolTip1.SetToolTip(comboBoxSpeedSensitivity, "Set the time for the average speed calculation displayed on the RUN screen");
                // Same eight entries as the French list, with index k meaning k + 3 seconds.
                int comboBoxSpeedAverageTime_SaveSelection = comboBoxSpeedAverageTime.SelectedIndex;
                comboBoxSpeedAverageTime.Items.Clear();
                labelSpeedAverage.Text = "Average time for the max speed computation";
                toolTip1.SetToolTip(comboBoxSpeedAverageTime, "The max speed displayed in the information screen is averaged based on the time entered here");
                string[] Speed_Avg_Time = { "3 seconds", "4 seconds", "5 seconds", "6 seconds", "7 seconds", "8 seconds", "9 seconds", "10 seconds" };
                comboBoxSpeedAverageTime.Items.AddRange(Speed_Avg_Time);
                comboBoxSpeedAverageTime.SelectedIndex = comboBoxSpeedAverageTime_SaveSelection;
                toolTip1.SetToolTip(labelSpeedAverage, "The max speed displayed in the information screen is averaged based on the time entered here");
                toolTip1.SetToolTip(comboBoxSpeedAverageTime, "The max speed displayed in the information screen is averaged based on the time entered here");
                // The tooltip on comboBoxBarGraph is set twice here; SetToolTip replaces the text,
                // so the later call is the one shown.
                int comboBoxBarGraph_SaveSelection = comboBoxBarGraph.SelectedIndex;
                comboBoxBarGraph.Items.Clear();
                labelBarGraph.Text = "Bargraph resolution";
                toolTip1.SetToolTip(comboBoxBarGraph, "Selection of the resolution for each brick displayed in the cantral bargraph");
                string[] BarGraph_item = { "OFF", "1 degree", "2 degrees", "3 degrees", "4 degrees", "5 degrees" };
                comboBoxBarGraph.Items.AddRange(BarGraph_item);
                comboBoxBarGraph.SelectedIndex = comboBoxBarGraph_SaveSelection;
                toolTip1.SetToolTip(labelBarGraph, "Resolution of each segment of the bar graph");
                toolTip1.SetToolTip(comboBoxBarGraph, "Resolution of each segment of the bar graph");

                // Same four-list sequence as in French: save all indices, clear, refill from one
                // shared array, then restore.
                int comboBoxWPheading_SaveSelection = comboBoxWPheading.SelectedIndex;
                int comboBoxWPspeed_SaveSelection = comboBoxWPspeed.SelectedIndex;
                int comboBoxWPdistance_SaveSelection = comboBoxWPdistance.SelectedIndex;
                int comboBoxWPDiffheading_SaveSelection = comboBoxWPDiffheading.SelectedIndex;
                comboBoxWPheading.Items.Clear();
                comboBoxWPspeed.Items.Clear();
                comboBoxWPdistance.Items.Clear();
                comboBoxWPDiffheading.Items.Clear();
                groupBoxWP.Text = "Waypoint menu : display time";
                string[] wp_time = { "OFF", "1 sec", "2 sec", "3 sec", "4 sec", "5 sec", "6 sec", "7 sec", "8 sec", "9 sec", "10 sec" };
                comboBoxWPheading.Items.AddRange(wp_time);
                comboBoxWPspeed.Items.AddRange(wp_time);
                comboBoxWPdistance.Items.AddRange(wp_time);
                comboBoxWPDiffheading.Items.AddRange(wp_time);
                comboBoxWPheading.SelectedIndex = comboBoxWPheading_SaveSelection;
                comboBoxWPspeed.SelectedIndex = comboBoxWPspeed_SaveSelection;
                comboBoxWPdistance.SelectedIndex = comboBoxWPdistance_SaveSelection;
                comboBoxWPDiffheading.SelectedIndex = comboBoxWPDiffheading_SaveSelection;
                toolTip1.SetToolTip(groupBoxWP, "If all durations are set to 0, the Waypoint mode will be disabled on the NS-START Pocket V2");
                toolTip1.SetToolTip(comboBoxWPheading, "Waypoint mode : display time for the heading to waypoint");
                toolTip1.SetToolTip(comboBoxWPDiffheading, "Waypoint mode : display time for the heading difference to waypoint");
                toolTip1.SetToolTip(comboBoxWPspeed, "Waypoint mode : display time for the speed to waypoint");
                toolTip1.SetToolTip(comboBoxWPdistance, "Waypoint mode : display time for the distance to waypoint");

                toolTip1.SetToolTip(labelHeading, "Waypoint mode : display time for the heading to waypoint");
                toolTip1.SetToolTip(labelDiffHeading, "Waypoint mode : display time for the heading difference to waypoint");
                toolTip1.SetToolTip(labelSpeed, "Waypoint mode : display time for the speed to waypoint");
                toolTip1.SetToolTip(labelDistance, "Waypoint mode : display time for the distance to waypoint");
                labelHeading.Text = "Heading";
                labelDiffHeading.Text = "Diff.Heading";
                labelSpeed.Text = "Speed";
                labelDistance.Text = "Distance";


                // Same count-based choice as in French: the third option appears only if the list
                // already held three items on entry.
                int comboBoxCalib_SaveSelection = comboBoxCalib.SelectedIndex;
                labelCalib.Text = "Compass calibration";
                if (comboBoxCalib.Items.Count == 3)
                {
                    string[] Calibration_item_temp3 = { "Default LORVATRA calibration", "Launch user calibration at next power on", "User calibration" };
                    comboBoxCalib.Items.Clear();
                    comboBoxCalib.Items.AddRange(Calibration_item_temp3);
                }
                else
                {
                    string[] Calibration_item_temp2 = { "Default LORVATRA calibration", "Launch user calibration at next power on" };
                    comboBoxCalib.Items.Clear();
                    comboBoxCalib.Items.AddRange(Calibration_item_temp2);
                }
                comboBoxCalib.SelectedIndex = comboBoxCalib_SaveSelection;
                toolTip1.SetToolTip(labelCalib, "User selection of : the factory default settings for the magnetic compass calibration values, user self calibration values, launch of manual calibration at the next power on");
                toolTip1.SetToolTip(comboBoxCalib, "User selection of : the factory default settings for the magnetic compass calibration values, user self calibration values, launch of manual calibration at the next power on");

                // Thirty entries from 1 to 30 seconds, laid out exactly as in French.
                int comboBoxLoggerGPS_SaveSelection = comboBoxLoggerGPS.SelectedIndex;
                comboBoxLoggerGPS.Items.Clear();
                labelLoggerGPS.Text = "GPS Logger : time in between each point";
                for (int i = 1; i <= 30; i++)
                {
                    comboBoxLoggerGPS.Items.Add(i + " sec");
                }
                comboBoxLoggerGPS.SelectedIndex = comboBoxLoggerGPS_SaveSelection;
                toolTip1.SetToolTip(labelLoggerGPS, "GPS logger : define the time in between each point and the start condition for the record");
                toolTip1.SetToolTip(comboBoxLoggerGPS, "Setup the time in between each point");

                int comboBoxLoggerGPScondition_SaveSelection = comboBoxLoggerGPScondition.SelectedIndex;
                comboBoxLoggerGPScondition.Items.Clear();
                // Same order as the French conditions, so a saved index 2 still means recording
                // from the end of the countdown.
                string[] LoggerGPScondition_item = { "No record", "GPS trace record always ON", "GPS trace record at end of timer down" };
                comboBoxLoggerGPScondition.Items.AddRange(LoggerGPScondition_item);
                comboBoxLoggerGPScondition.SelectedIndex = comboBoxLoggerGPScondition_SaveSelection;
                toolTip1.SetToolTip(comboBoxLoggerGPScondition, "Define if the GPS log is disabled, starts when the NS-START Pocket V2 is powered or when the NS-START Pocket V2 timer starts up-counting (the satellite coverage must be good enough)");

                buttonsetuploadfromdevice.Text = "Load parameters from the NS-START Pocket V2";
                buttonsetupsavetodevice.Text = "Save parameters to the NS-START Pocket V2";

                // The English unit arrays replace the list entries after the displayed text was
                // chosen by the switches above.
                altitudecomboBox.Items.Clear();
                altitudecomboBox.Items.AddRange(item_altitude_english);
                distancecomboBox.Items.Clear();
                distancecomboBox.Items.AddRange(item_distance_english);

                int comboBoxMAGGPS_Head_SaveSelection = comboBoxMAGGPS_Head.SelectedIndex;
                comboBoxMAGGPS_Head.Items.Clear();
                labelMAGGPS_Head.Text = "Trace record heading type";
                string[] title_MAGGPSHead = { "Magnetic heading", "GPS heading (COG)" };
                comboBoxMAGGPS_Head.Items.AddRange(title_MAGGPSHead);
                comboBoxMAGGPS_Head.SelectedIndex = comboBoxMAGGPS_Head_SaveSelection;
                toolTip1.SetToolTip(labelMAGGPS_Head, "Allow to choose if the heading is based on the magnetic sensor or the GPS");
                toolTip1.SetToolTip(comboBoxMAGGPS_Head, "Allow to choose if the heading is based on the magnetic sensor or the GPS");

                // Same menu item size as the French branch; only the caption differs.
                helpToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
                helpToolStripMenuItem.Text = "Online manual";
                labelTIMactivateSLD.Text = "SLD displayed on Timer activation";
                // Saved before the Text assignment just below, as in the French branch.
                int comboBoxlabelTIMactivateSLD_SaveSelection = comboBoxlabelTIMactivateSLD.SelectedIndex;
                comboBoxlabelTIMactivateSLD.Text = "Disabled";
                toolTip1.SetToolTip(labelTIMactivateSLD, "Allow to enable or disable the automatic display of the start line distance function when the timer is started");
                comboBoxlabelTIMactivateSLD.Items.Clear();
                string[] TIMactivateSLD_item = { "Disabled", "Enabled" };
                comboBoxlabelTIMactivateSLD.Items.AddRange(TIMactivateSLD_item);
                // Index 0 is Disabled and 1 is Enabled, matching Désactivé and Activé in the
                // French list.
                comboBoxlabelTIMactivateSLD.SelectedIndex = comboBoxlabelTIMactivateSLD_SaveSelection;
                
                
                // Final caption updates; after these the English branch is complete.
                groupBoxInfoScreen.Text = "Information Screen : Speed average time";
                groupBoxGPSLogger.Text = "GPS data logger settings";
                groupBoxRunScreen.Text = "RUN screen";
                groupBoxStartScreen.Text = "START screen";
            }
            // Set only after either branch has finished every rebuild and restore without
            // throwing.
            timer3_active = true;
        }
    }
}
