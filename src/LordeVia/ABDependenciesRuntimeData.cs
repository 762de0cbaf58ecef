/*
 * Declares an empty ABDependenciesRuntimeData class with no members.
 */
namespace LordeVia.AssetBundle
{
    public class ABDependenciesRuntimeData
    {
    }
}
