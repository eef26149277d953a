/*
 * Base class for components that display one storage type of a FarmStorage. amount returns that
 * type's liters, and percentage returns those liters over the maximum, clamped to 0..1. When
 * showMostUsed is set, reading either property first replaces typeToShow with the storage's most
 * used type. Update then notices the changed type and puts the matching material on every
 * renderer.
 */
using UnityEngine;

public abstract class StorageVisualizer : MonoBehaviour {
	public FarmStorageType typeToShow;
	public bool showMostUsed;

	public FarmStorage storage;

	[SerializeField]
	private Renderer[] renderers;
	[SerializeField]
	private Material SeedsMaterial;
	[SerializeField]
	private Material WheatMaterial;
	[SerializeField]
	private Material BarleyMaterial;
	[SerializeField]
	private Material RyeMaterial;
	[SerializeField]
	private Material CanolaMaterial;
	[SerializeField]
	private Material CornMaterial;
	[SerializeField]
	private Material GrassMaterial;
	[SerializeField]
	private Material FertilizerMaterial;
	[SerializeField]
	private Material PesticideMaterial;
	[SerializeField]
	private Material WaterMaterial;
	[SerializeField]
	private Material FoodMaterial;
	[SerializeField]
	private Material ManureMaterial;
	[SerializeField]
	private Material SlurryMaterial;
	[SerializeField]
	private Material HayMaterial;
	[SerializeField]
	private Material StrawMaterial;

	/// <summary>
	/// Starts as Hay, so a component whose typeToShow is Hay gets no material swap on its first
	/// Update.
	/// </summary>
	private FarmStorageType previousTypeToShow = FarmStorageType.Hay;

	public double percentage
	{
		get
		{
			if (showMostUsed && storage != null)
			{
				typeToShow = storage.GetMostUsedType();
			}

			if (storage != null)
			{
				return Mathf.Clamp01((float)storage.GetStorageLiter(typeToShow) / (float)storage.GetMaxStorage());
			}

			return 0.0;
		}
	}

	public double amount
	{
		get
		{
			if (showMostUsed && storage != null)
			{
				typeToShow = storage.GetMostUsedType();
			}

			if (storage != null)
			{
				return storage.GetStorageLiter(typeToShow);
			}

			return 0.0;
		}
	}

	protected virtual void Update()
	{
		if (previousTypeToShow != typeToShow)
		{
			// Recorded before the renderer check, so a null renderers array is not retried for the
			// same type.
			previousTypeToShow = typeToShow;
			if (renderers==null)
			{
				return;
			}

			Material mat = TypeToMaterial(typeToShow);
			// If no material is assigned for the type, the renderers keep their current material.
			if (mat != null)
			{
				UpdateRendererMaterial(mat);
			}
		}
	}

	private void UpdateRendererMaterial(Material newMaterial)
	{
		for (int i = 0; i < renderers.Length; i++)
		{
			// Assigning Renderer.material gives each renderer its own material instance.
			renderers[i].material = newMaterial;
		}
	}

	private Material TypeToMaterial(FarmStorageType type)
	{
		switch (type)
		{
			case FarmStorageType.Barley:
				return BarleyMaterial;
			case FarmStorageType.Canola:
				return CanolaMaterial;
			case FarmStorageType.Corn:
				return CornMaterial;
			case FarmStorageType.Fertilizer:
				return FertilizerMaterial;
			case FarmStorageType.Food:
				return FoodMaterial;
			case FarmStorageType.Grass:
				return GrassMaterial;
			case FarmStorageType.Hay:
				return HayMaterial;
			case FarmStorageType.Manure:
				return ManureMaterial;
			case FarmStorageType.Pesticide:
				return PesticideMaterial;
			case FarmStorageType.Rye:
				return RyeMaterial;
			case FarmStorageType.Seeds:
				return SeedsMaterial;
			case FarmStorageType.Slurry:
				return SlurryMaterial;
			case FarmStorageType.Straw:
				return StrawMaterial;
			case FarmStorageType.Water:
				return WaterMaterial;
			// Wheat, and any type not listed above, falls back to the wheat material.
			default:
				return WheatMaterial;
		}
	}
}
