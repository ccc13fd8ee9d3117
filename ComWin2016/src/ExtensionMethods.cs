/*
 * Forces a pending render pass on a WPF element by running an empty delegate at Render priority on
 * its dispatcher; a null element is ignored.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace ComWin2016
{
    public static class ExtensionMethods
    {
        private static Action EmptyDelegate = delegate() { };

        public static void Refresh(this UIElement uiElement)
        {
            if (uiElement != null)
            {
                uiElement.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
            }
        }
    }
}
