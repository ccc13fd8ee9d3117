/*
 * Forces a WPF element to finish its pending layout and rendering by synchronously invoking an
 * empty delegate at Render priority on its dispatcher, ignoring any exception.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace ElreDex.Disegno
{
    public static  class ExtensionMethods
    {
        private static Action EmptyDelegate = delegate() { };

        public static void Refresh(this UIElement uiElement)
        {
            try
            {
                uiElement.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
            }
            catch (Exception)
            {
            }
        }
    }
}
