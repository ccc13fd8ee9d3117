/*
 * Subclass of ElaboraModulo that adds no members, so all its behaviour comes from the base class.
 */
namespace ComWin2016.Calcoli.Modulistica
{
	class ElaboraModuloNuovaModulistica : ElaboraModulo
	{
		public ElaboraModuloNuovaModulistica()
		{

		}
	}
}
