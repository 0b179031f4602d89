/*
 * Declares a host that reports its handle state and adds or removes listener controls.
 */
using System.Windows.Forms;

internal interface IProgressHost
{
  bool HasHandle { get; }

  void AddListener(Control listener);

  void RemoveListener(Control listener);
}
