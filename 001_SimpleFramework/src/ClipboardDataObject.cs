/*
 * Abstract clipboard source; subclasses asynchronously report whether text is present and supply
 * that text.
 */
using System.Threading.Tasks;

namespace SimpleFramework;

public abstract class ClipboardDataObject
{
    public abstract Task<string> GetTextDataAsync();

    public abstract Task<bool> GetTextDataPresentAsync();
}
