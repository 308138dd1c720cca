/*
 * Declares how a long task reports progress: begin, set a range or text, advance, check for abort,
 * and end.
 */
using System.Windows.Forms;

namespace RuProgressBar
{
  public interface IProgressCallback
  {
    void Begin(int minimum, int maximum);
    void Begin();
    void SetRange(int minimum, int maximum);
    void SetText(string text);
    void StepTo(int val);
    void Increment(int val);
    bool IsAborting { get; }       
    void End();
    void DisplayControlBox();
  }
}
