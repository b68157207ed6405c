namespace SelroLia.Forms
{
  // work is something that can start work, be updated, finnish work or be cancelled!
	public interface IWork
  {
    void begin();
    /// <summary>
    /// Progress is reported as an int; its scale is left to each implementation.
    /// </summary>
    void updateCompleted(int completed);
    void done();
    void cancel();
	}
}
