namespace TelneDor.Core.Pool
{
	/// <summary>This interface allows you to add custom code to your scripts that are called when this object is spawned or despawned.</summary>
	public interface ILeanPoolable
	{
		/// <summary>This method is called by LeanGameObjectPool when this object is spawned.</summary>
		void OnSpawn();

		/// <summary>This method is called by LeanGameObjectPool when this object is despawned.</summary>
		void OnDespawn();
	}
}
