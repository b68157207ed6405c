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
		}
		public void begin()
		{
			_form = new WorkingForm(this);
			_form.ShowDialog();
		}
		public void updateCompleted(int completed)
		{
			_completed = completed;
			_form.updateCompleted(completed); 
		}
		public void done()
		{
			_form.Hide();
		}
		public void cancel()
		{
			done();
			_cancelable.cancel();
		}
	}
}
