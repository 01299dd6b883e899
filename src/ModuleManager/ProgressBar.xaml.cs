/*
 * Window with a titled progress bar; UpdateProgress adds increments on the UI thread through the
 * dispatcher, so background threads may call it.
 */
using System.Windows;

namespace ModuleManager
{
    public partial class ProgressBar : Window
    {
        private int currentValue = 0;

        public ProgressBar(string title, int maxValue)
        {
            InitializeComponent();
            lab.Content = title;
            Bar.Maximum = maxValue;
            Bar.Minimum = 0;
        }

        public void UpdateProgress(int value)
        {

            Dispatcher.Invoke(() =>
            {
                // Increments accumulate and are clamped at Maximum: with max 10 and total 8,
                // adding 5 gives 10.
                currentValue += value;
                if (currentValue > Bar.Maximum) currentValue = (int)Bar.Maximum;

                Bar.Value = currentValue; // Aquí la barra se actualiza

                // Forzar la actualización visual de la barra
                Bar.Dispatcher.Invoke(() => {}, System.Windows.Threading.DispatcherPriority.Render);
            });
        }
    }
}
