/*
 * Runs UI work on WPF dispatchers, either by pumping the current thread's queue or by starting a
 * new STA thread with its own message loop.
 */
using System;
using System.Windows.Threading;

using MelriZa.Abstractions.Interfaces.Services;

namespace MelriZa.Services
{
    public class EventDispatcher : IDispatcher
    {
		public EventDispatcher()
		{

		}

        #region Methods

        //Refrescar manualmente vistas
        public void DoEvents()
        {
            DispatcherFrame _frame = new();
            // The Background-priority callback ends the pushed frame, so PushFrame returns only
            // after queued work of higher priority has run.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback((f) =>
            {
				((DispatcherFrame)f).Continue = false;
				return null;
			}), _frame);
			Dispatcher.PushFrame(_frame);
        }

		public void DispatchAction(Action action, bool toBackground = false)
		{
			System.Threading.Thread t = new(() =>
			{
				action();
				// Dispatcher.Run keeps this thread pumping messages after the action, so windows
				// it created stay responsive.
				Dispatcher.Run();
			});
			t.SetApartmentState(System.Threading.ApartmentState.STA);
			t.IsBackground = toBackground;
			t.Start();
		}

        #endregion
    }
}
