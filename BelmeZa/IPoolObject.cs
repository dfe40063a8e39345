/**
	@brief IPoolObject Class
	@detail This Interface use by all object that need to use the poolManager, 
		this interface add the function used in manipulate the poolobject. Objet 
		use in the PoolManager must used this interface
*/
namespace BelmeZa
{
	public interface IPoolObject 
	{
		/// <summary>
		/// Called after the object has been returned to the free list.
		/// </summary>
		void OnPool();
		/// <summary>
		/// Called after the object has been placed and listed as used.
		/// </summary>
		void OnUnpool();
	}
}
