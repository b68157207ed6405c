using System.Windows.Forms;

namespace SelroLia.Forms
{
	public class WorkUnit : ICancelable
	{
		private int _completed;
		private WorkingForm _form;
		private ICancelable _cancelable;
		public WorkUnit(ICancelable ic)
		{
			_cancelable = ic;
			// made here, on the caller's thread, before the worker that reports to it starts
			_form = new WorkingForm(this);
			// Reading Handle creates the window handle now, so the worker's Invoke and BeginInvoke
			// calls work even before ShowDialog has shown the form.
			System.IntPtr handle = _form.Handle;
		}
		public void begin()
		{
			_form.ShowDialog();
		}
		public void updateCompleted(int completed)
		{
			_completed = completed;
			// BeginInvoke does not block the worker; the form repaints on its own thread.
			_form.BeginInvoke(new MethodInvoker(delegate { _form.updateCompleted(completed); }));
		}
		public void done()
		{
			// the worker thread calls this: hide the dialog on its own thread (ends ShowDialog) and wait till it is hidden
			_form.Invoke(new MethodInvoker(_form.Hide));
		}
		public void cancel()
		{
			// Hides the dialog before cancelling the work.
			done();
			_cancelable.cancel();
		}
	}
}
