using System.Collections.Generic;

namespace WinPadTrainingApp.Model
{
    /// <summary>
    /// Rules between two parameters, each given as a pair of property names: eq keeps them equal,
    /// lt keeps the first below the second, gt keeps the first above it.
    /// </summary>
    public class Relation
    {
        public List<List<string>> eq { get; set; }
        public List<List<string>> lt { get; set; }
        public List<List<string>> gt { get; set; }
    }
}
