/*
 * A lazily created singleton that maps farm storage types to icon sprites. The first access to
 * instance loads a prefab from Resources and instantiates it; the clone's Awake registers itself
 * as _instance, which the getter then returns. Each sprite property loads through IconResources
 * using the shared folder and size and a per-product name. GetSprite picks a property by storage
 * type, and any extra instance destroys itself.
 */
using UnityEngine;

public class ProductImageReferencer : MonoBehaviour
{
    private static ProductImageReferencer _instance;
    public static ProductImageReferencer instance
    {
        get
        {
            if (_instance == null)
            {
                // Instantiate runs the clone's Awake, which sets _instance before the getter
                // returns it.
                ProductImageReferencer prefab = Resources.Load<ProductImageReferencer>("References/ProductImageReferencer");
                if (prefab == null)
                {
                    // Fails loudly when no prefab exists at the Resources path, rather than
                    // returning null.
                    throw new MissingComponentException(string.Format("There is no prefab of type {0}", typeof(ProductImageReferencer)));
                }
                Instantiate<ProductImageReferencer>(prefab);
            }

            return _instance;
        }
    }

    /// <summary>
    /// Folder and size are shared by every product icon.
    /// </summary>
    [SerializeField]
    private IconFolderTypes iconFolder;
    [SerializeField]
    private IconSizeTypes iconSize;

    /// <summary>
    /// Per-product icon names set in the inspector and passed to IconResources.
    /// </summary>
    [SerializeField]
    private string _barley;
    [SerializeField]
    private string _canola;
    [SerializeField]
    private string _grass;
    [SerializeField]
    private string _hay;
    [SerializeField]
    private string _corn;
    [SerializeField]
    private string _rye;
    [SerializeField]
    private string _straw;
    [SerializeField]
    private string _wheat;
    [SerializeField]
    private string _manure;
    [SerializeField]
    private string _slurry;
    [SerializeField]
    private string _seeds;
    [SerializeField]
    private string _fertilizer;
    [SerializeField]
    private string _pesticides;
    [SerializeField]
    private string _food;
    [SerializeField]
    private string _water;

    private void Awake()
    {
        // The first instance to wake becomes the singleton; a later one destroys its own
        // GameObject.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Nothing is cached here: every read calls LoadIconSprite again.
    /// </summary>
    public Sprite barley => IconResources.LoadIconSprite(this.iconFolder, this.iconSize, this._barley);
    public Sprite canola => IconResources.LoadIconSprite(this.iconFolder, this.iconSize, this._canola);
    public Sprite grass => IconResources.LoadIconSprite(this.iconFolder, this.iconSize, this._grass);
    public Sprite hay => IconResources.LoadIconSprite(this.iconFolder, this.iconSize, this._hay);
    public Sprite corn => IconResources.LoadIconSprite(this.iconFolder, this.iconSize, this._corn);
    public Sprite rye => IconResources.LoadIconSprite(this.iconFolder, this.iconSize, this._rye);
    public Sprite straw => IconResources.LoadIconSprite(this.iconFolder, this.iconSize, this._straw);
    public Sprite wheat => IconResources.LoadIconSprite(this.iconFolder, this.iconSize, this._wheat);

    public Sprite manure => IconResources.LoadIconSprite(this.iconFolder, this.iconSize, this._manure);
    public Sprite slurry => IconResources.LoadIconSprite(this.iconFolder, this.iconSize, this._slurry);
    public Sprite seeds => IconResources.LoadIconSprite(this.iconFolder, this.iconSize, this._seeds);
    public Sprite fertilizer => IconResources.LoadIconSprite(this.iconFolder, this.iconSize, this._fertilizer);
    public Sprite pesticides => IconResources.LoadIconSprite(this.iconFolder, this.iconSize, this._pesticides);
    public Sprite food => IconResources.LoadIconSprite(this.iconFolder, this.iconSize, this._food);
    public Sprite water => IconResources.LoadIconSprite(this.iconFolder, this.iconSize, this._water);

    /// <summary>
    /// Maps each listed storage type to its property; for example, Pesticide returns the pesticides
    /// sprite.
    /// </summary>
    public Sprite GetSprite(FarmStorageType storageType)
    {
        switch (storageType)
        {
            case FarmStorageType.Barley:
                return this.barley;

            case FarmStorageType.Canola:
                return this.canola;

            case FarmStorageType.Corn:
                return this.corn;

            case FarmStorageType.Fertilizer:
                return this.fertilizer;

            case FarmStorageType.Food:
                return this.food;

            case FarmStorageType.Grass:
                return this.grass;

            case FarmStorageType.Hay:
                return this.hay;

            case FarmStorageType.Manure:
                return this.manure;

            case FarmStorageType.Pesticide:
                return this.pesticides;

            case FarmStorageType.Rye:
                return this.rye;

            case FarmStorageType.Seeds:
                return this.seeds;

            case FarmStorageType.Slurry:
                return this.slurry;

            case FarmStorageType.Straw:
                return this.straw;

            case FarmStorageType.Water:
                return this.water;

            case FarmStorageType.Wheat:
                return this.wheat;

            // Unmapped types get a new placeholder Sprite rather than null.
            default:
                // The placeholder spans the whole white texture with its pivot at the centre, and
                // each call creates another Sprite.
                return Sprite.Create(Texture2D.whiteTexture, new Rect(0f, 0f, Texture2D.whiteTexture.width, Texture2D.whiteTexture.height), new Vector2(0.5f, 0.5f));
       }
    }
}
