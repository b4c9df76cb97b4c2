/*
 * Common base for elements and materials, holding an active flag that starts true.
 */
namespace RealScene
{
    public class ChemicalElementBase
    {
        public bool IsActive { get; set; } = true;
    }
}
