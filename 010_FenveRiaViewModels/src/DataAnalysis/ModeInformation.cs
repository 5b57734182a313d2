/*
 * Holds a raw and a filtered description string. Both are set once in the constructor and exposed
 * through getters only, and the class is sealed, so an instance never changes after it is built.
 */
namespace FenveRia.ViewModels.DataAnalysis
{
  public sealed class ModeInformation
  {
    private readonly string rawUnscaledDescription;
    private readonly string filteredUnscaledDescription;

    public string RawUnscaledDescription
    {
      get { return this.rawUnscaledDescription; }
    }

    public string FilteredUnscaledDescription
    {
      get { return this.filteredUnscaledDescription; }
    }

    public ModeInformation(string rawUnscaledDescription,
                            string filteredUnscaledDescription)
    {
      this.rawUnscaledDescription = rawUnscaledDescription;
      this.filteredUnscaledDescription = filteredUnscaledDescription;
    }
  }
}
