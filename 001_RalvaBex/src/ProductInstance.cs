/*
 * Tracks one product's live market state at a trading post: its price, its stock level against
 * capacity, and its special-deal timers. Setting currentPrice or capacityUsage clamps the value
 * and raises PropertyChanged. A false-to-true change of hasSpecialDeal raises SpecialDealHandler.
 * GetInstanceData and SetInstanceData copy this state to and from a ProductInstanceData snapshot.
 */
using UnityEngine;

public class ProductInstance
{
	public delegate void PropertyChangedEventHandler(ProductInstance product, string property);
	public delegate void SpecialDealEventHandler(ProductInstance product);	
		
	public DataProduct data;

	[SerializeField]
	private int _currentPrice;
	[SerializeField] 
	private int _capacityUsage;
	
	private bool _hasSpecialDeal;

	private bool hadSpecialDeal;

	public float closingPrice;
	public int previousPrice;

	public float timeBelowSpecialDeal;
	public float specialDealDuration;
	public int specialDealPrice;

	public int capacityUsageIncrementor;

	public int capacity;
		
	private TradingPostInstance owner;

	public event PropertyChangedEventHandler PropertyChanged;
	public event SpecialDealEventHandler SpecialDealHandler;

	public ProductInstance(DataProduct dataProduct)
	{
		data = dataProduct;
		// capacity is assigned before capacityUsage because the capacityUsage setter clamps
		// against it.
		capacity = dataProduct.capacity;
		capacityUsage = dataProduct.capacityUsage;

		// The initial price falls linearly with fill level. For min 100, max 300 and usage 250 of
		// 1000, the price is 100 + round(200 * 0.75) = 250. Previous and closing prices start
		// equal to it, so no trend shows at first.
		int priceDiff = data.maxLiterPrice - data.minLiterPrice;
		int priceToAdd = Mathf.RoundToInt(priceDiff * (1f - GetCapacityUsagePercentage()));
		int newPrice = data.minLiterPrice + priceToAdd;

		currentPrice = newPrice;
		previousPrice = currentPrice;
		closingPrice = previousPrice;
	
	}
	public int currentPrice
	{
		set
		{
			previousPrice = _currentPrice;
			// While specialDealDuration is above zero, the given value is ignored and
			// specialDealPrice is stored instead; otherwise the value is clamped to the liter
			// price range. previousPrice always takes the old price, and the event fires even when
			// the price is unchanged.
			if (specialDealDuration > 0f)
			{
				_currentPrice = specialDealPrice;
			}
			else if (value > data.maxLiterPrice)
			{
				_currentPrice = data.maxLiterPrice;
			}
			else if (value < data.minLiterPrice)
			{
				_currentPrice = data.minLiterPrice;
			}
			else
			{
				_currentPrice = value;
			}
			
			NotifyPropertyChanged("currentPrice");
		}
		get
		{
			return _currentPrice;
		}
	}

	public bool hasSpecialDeal
	{
		set
		{
			_hasSpecialDeal = value;
			if (_hasSpecialDeal && _hasSpecialDeal != hadSpecialDeal)
			{
				NotifySpecialDealStarted();
			}
			hadSpecialDeal = _hasSpecialDeal;
		}

		get { return _hasSpecialDeal; }
	}

	public int capacityUsage
	{
		set
		{
			// Only a value that differs from the stored one is processed; it is clamped to
			// 0..capacity before the event fires.
			if (value != _capacityUsage)
			{
				if (value < 0)
				{
					_capacityUsage = 0;
				}
				else if (value > capacity)
				{
					_capacityUsage = capacity;
				}
				else
				{
					_capacityUsage = value;
				}
				NotifyPropertyChanged("capacityUsage");
			}
		}
		get
		{
			return _capacityUsage;
		}
	}

	public float GetCapacityUsagePercentage()
	{
		// A capacity of zero or less counts as full, which gives the minimum price.
		if (capacity > 0)
		{
			return (float)capacityUsage / (float)capacity;
		}
		return 1f;
	}

	private void NotifyPropertyChanged(string propertyName = "")
	{
		if (PropertyChanged != null)
		{
			PropertyChanged(this, propertyName);
		}
	}

	private void NotifySpecialDealStarted()
	{
		if (SpecialDealHandler != null)
		{
			SpecialDealHandler(this);
		}
	}

	public void SetOwner(TradingPostInstance owner)
	{
		this.owner = owner;
	}

	public TradingPostInstance GetOwner()
	{
		return owner;
	}

	public ProductInstanceData GetInstanceData()
	{
		ProductInstanceData data = new ProductInstanceData
		{
			currentPrice = _currentPrice,
			capacityUsage = _capacityUsage,
			hasSpecialDeal = _hasSpecialDeal,
			hadSpecialDeal = hadSpecialDeal,
			closingPrice = closingPrice,
			previousPrice = previousPrice,
			timeBelowSpecialDeal = timeBelowSpecialDeal,
			specialDealDuration = specialDealDuration,
			specialDealPrice = specialDealPrice,
			capacityUsageIncrementor = capacityUsageIncrementor,
			capacity = capacity
		};
		return data;
	}

	public void SetInstanceData(ProductInstanceData data)
	{
		// Writes the backing fields directly, so no clamping is done and no events fire.
		this._currentPrice = data.currentPrice;
		this._capacityUsage = data.capacityUsage;
		this._hasSpecialDeal = data.hasSpecialDeal;
		this.hadSpecialDeal = data.hadSpecialDeal;
		this.closingPrice = data.closingPrice;
		this.previousPrice = data.previousPrice;
		this.timeBelowSpecialDeal = data.timeBelowSpecialDeal;
		this.specialDealDuration = data.specialDealDuration;
		this.specialDealPrice = data.specialDealPrice;
		this.capacityUsageIncrementor = data.capacityUsageIncrementor;
		this.capacity = data.capacity;
	}
}
