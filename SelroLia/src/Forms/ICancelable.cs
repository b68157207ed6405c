/*
 * Declares one parameterless cancel method that returns nothing.
 */
namespace SelroLia.Forms
{
	public interface ICancelable
  {
    void cancel();
	}
}
