/*
 * Keeps an in-memory cache of each saved game record type and mirrors every change to the base
 * class's Data store. Load fills the caches from Data and raises a highest-id counter for each
 * type keyed by Id. Each Save gives a record with Id 0 the next id, puts it in its cache and
 * writes it through Data.Save, and ApplyData imports a snapshot through those same Save methods.
 * GetData exports the caches in the shape ApplyData reads. After both Load and ApplyData, three
 * one-time migrations run in order, each guarded by a flag stored through GetLong and SetLong.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Branovia.BitcoinDealer.App.Bookmaker;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Office;
using Branovia.BitcoinDealer.App.Post;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.Library.Data;
using Branovia.BitcoinDealer.FleaMarket;
using SimpleSQL;

namespace Branovia.BitcoinDealer.App.DataSaving
{
  /// <summary>
  /// Record types with an Id are cached by Id, slot states by their slot, and rate changes in a
  /// plain list. Every public Save and Delete updates the cache and Data together.
  /// </summary>
  public class BitcoinDataHelper : DataHelper
  {
    /// <summary>
    /// Flag keys for the three migrations. A stored value above zero means that migration has
    /// already run, so changing a key makes it run again over existing saves.
    /// </summary>
    private const string Update000400Processsed = "BitcoinDataHelper_update_000400_processsed";
    private const string Update000403Processsed = "BitcoinDataHelper_update_000403_processsed";
    private const string Update000500Processsed = "BitcoinDataHelper_update_000500_processsed";

    /// <summary>
    /// Each dictionary holds the records Load found, plus any saved or imported since. Getters hand
    /// out these same instances, so a change to one is persisted only when it is passed back to
    /// Save.
    /// </summary>
    private readonly IDictionary<int, InventoryFarm> _inventoryFarms = new Dictionary<int, InventoryFarm>();
    private readonly IDictionary<int, FarmSlotState> _slotStates = new Dictionary<int, FarmSlotState>();
    private readonly IDictionary<int, OrderData> _orderDatas = new Dictionary<int, OrderData>();
    private readonly IDictionary<int, Package> _packages = new Dictionary<int, Package>();
    private readonly IDictionary<int, FleaMarketProduct> _fleaMarketProducts = new Dictionary<int, FleaMarketProduct>();
    private readonly IDictionary<int, OfficeOrderData> _officeOrderDatas = new Dictionary<int, OfficeOrderData>();
    private readonly IDictionary<int, OfficePackage> _officePackages = new Dictionary<int, OfficePackage>();
    /// <summary>
    /// Keyed by the OfficeOrderSlot enum. LoadOfficeOrderSlotStates fills in every value except
    /// None.
    /// </summary>
    private readonly IDictionary<OfficeOrderSlot, OfficeOrderSlotState> _officeOrderSlotStates = new Dictionary<OfficeOrderSlot, OfficeOrderSlotState>();
    private readonly IDictionary<int, OfficeRequest> _officeRequests = new Dictionary<int, OfficeRequest>();
    private readonly IDictionary<int, Bet> _bets = new Dictionary<int, Bet>();
    /// <summary>
    /// A list rather than a dictionary because rate changes have no key here. LoadRateChanges keeps
    /// it sorted by Time, oldest first.
    /// </summary>
    private readonly List<RateChange> _rateChanges = new List<RateChange>();
    private readonly IDictionary<ShopSlot, ShopSlotState> _shopSlotStates = new Dictionary<ShopSlot, ShopSlotState>();

    // id counters
    private int _maxFarmId;
    /// <summary>
    /// Each counter holds the highest Id seen for its type. A new record takes counter + 1, so with
    /// an empty store the first one gets 1. Load only raises these counters, while ApplyData sets
    /// them to 0 before importing.
    /// </summary>
    private int _maxOrderDataId;
    private int _maxPackageId;
    private int _maxFleaMarketProductId;
    private int _maxOfficeOrderDataId;
    private int _maxOfficePackageId;
    private int _maxOfficeRequestId;
    private int _maxBetId;

    /// <summary>
    /// Extends the base type list with this class's record types. GetNewDataContainer passes this
    /// array to the SQL container, so a new record type also needs entries here, in Load, GetData
    /// and ApplyData.
    /// </summary>
    protected override List<Type> GetDatabaseTypes()
    {
      var types = base.GetDatabaseTypes();
      types.Add(typeof(InventoryFarm));
      types.Add(typeof(FarmSlotState));
      types.Add(typeof(OrderData));
      types.Add(typeof(Package));
      types.Add(typeof(FleaMarketProduct));
      types.Add(typeof(OfficeOrderData));
      types.Add(typeof(OfficePackage));
      types.Add(typeof(OfficeOrderSlotState));
      types.Add(typeof(OfficeRequest));
      types.Add(typeof(Bet));
      types.Add(typeof(RateChange));
      types.Add(typeof(ShopSlotState));
      return types;
    }

    protected override void Load()
    {
      // The base load runs before the caches are filled, and the migrations at the end read their
      // flags through GetLong after it.
      base.Load();

      LoadInventoryFarms();
      LoadSlotStates();
      LoadOrderData();
      LoadPackages();
      LoadFleaMarketProducts();
      LoadOfficeOrderData();
      LoadOfficePackages();
      // This step can also write to storage, because it creates and saves a row for any office
      // order slot that has none.
      LoadOfficeOrderSlotStates();
      LoadOfficeRequests();
      LoadBets();
      LoadRateChanges();
      LoadShopSlotStates();

      // ensure Update 0.4.0 execution
      Process000400UpdateIfNeed();
      // ensure Update 0.4.0.3 execution
      Process000403UpdateIfNeed();
      // ensure Update 0.5.0.0 execution
      Process000500UpdateIfNeed();
    }

    protected override IDataContainer GetNewDataContainer()
    {
      // Uses the SimpleSQLManager component on the same object, and the type array built by
      // GetDatabaseTypes.
      return new BitcoinSqlDataContainer(GetComponent<SimpleSQLManager>(), GetDatabaseTypes().ToArray());
    }

    /// <summary>
    /// Only the caches and the base state are emptied here. The id counters are not touched.
    /// </summary>
    public override void Clear()
    {
      _inventoryFarms.Clear();
      _slotStates.Clear();
      _orderDatas.Clear();
      _packages.Clear();
      _fleaMarketProducts.Clear();
      _officeOrderDatas.Clear();
      _officePackages.Clear();
      _officeOrderSlotStates.Clear();
      _officeRequests.Clear();
      _bets.Clear();
      _rateChanges.Clear();
      _shopSlotStates.Clear();
      
      base.Clear();
    }

    /// <summary>
    /// Adds one entry per cached type to the base map, each holding an array of that cache's
    /// values. The arrays are new, but the records in them are the cached instances.
    /// </summary>
    public override Dictionary<Type, object[]> GetData()
    {
      var data = base.GetData();

      data[typeof (InventoryFarm)] = _inventoryFarms.Values.Cast<object>().ToArray();
      data[typeof(FarmSlotState)] = _slotStates.Values.Cast<object>().ToArray();
      data[typeof(OrderData)] = _orderDatas.Values.Cast<object>().ToArray();
      data[typeof(Package)] = _packages.Values.Cast<object>().ToArray();
      data[typeof (FleaMarketProduct)] = _fleaMarketProducts.Values.Cast<object>().ToArray();
      data[typeof (OfficeOrderData)] = _officeOrderDatas.Values.Cast<object>().ToArray();
      data[typeof (OfficePackage)] = _officePackages.Values.Cast<object>().ToArray();
      data[typeof (OfficeOrderSlotState)] = _officeOrderSlotStates.Values.Cast<object>().ToArray();
      data[typeof (OfficeRequest)] = _officeRequests.Values.Cast<object>().ToArray();
      data[typeof (Bet)] = _bets.Values.Cast<object>().ToArray();
      // The rate change list is exported in its current order, oldest first after a Load.
      data[typeof(RateChange)] = _rateChanges.Cast<object>().ToArray();
      data[typeof(ShopSlotState)] = _shopSlotStates.Values.Cast<object>().ToArray();

      return data;
    }

    /// <summary>
    /// Each imported record goes through the matching public Save, so it is cached and written to
    /// Data. Records already cached are not removed, and an imported one replaces any entry with
    /// the same key. A type absent from data is skipped.
    /// </summary>
    public override void ApplyData(Dictionary<Type, object[]> data)
    {
      base.ApplyData(data);

      // farm ids
      _maxFarmId = 0;
      if (data.ContainsKey(typeof (InventoryFarm)))
      {
        foreach (var item in data[typeof (InventoryFarm)].Cast<InventoryFarm>())
        {
          if (item.Id > _maxFarmId)
          {
            // Tracks the highest imported Id. For example, imported ids 3, 7 and 5 leave the
            // counter at 7, so the next new farm gets 8. An imported farm with Id 0 is numbered
            // inside Save from whatever the counter is at that point.
            _maxFarmId = item.Id;
          }
          Save(item);
        }
      }
      if (data.ContainsKey(typeof(FarmSlotState)))
      {
        foreach (var item in data[typeof(FarmSlotState)].Cast<FarmSlotState>())
        {
          Save(item);
        }
      }

      // order data ids
      _maxOrderDataId = 0;
      if (data.ContainsKey(typeof(OrderData)))
      {
        foreach (var item in data[typeof(OrderData)].Cast<OrderData>())
        {
          if (item.Id > _maxOrderDataId)
          {
            _maxOrderDataId = item.Id;
          }
          Save(item);
        }
      }

      // package ids
      _maxPackageId = 0;
      if (data.ContainsKey(typeof(Package)))
      {
        foreach (var item in data[typeof(Package)].Cast<Package>())
        {
          if (item.Id > _maxPackageId)
          {
            _maxPackageId = item.Id;
          }
          Save(item);
        }
      }

      // flea market product ids
      _maxFleaMarketProductId = 0;
      if (data.ContainsKey(typeof(FleaMarketProduct)))
      {
        foreach (var item in data[typeof(FleaMarketProduct)].Cast<FleaMarketProduct>())
        {
          if (item.Id > _maxFleaMarketProductId)
          {
            _maxFleaMarketProductId = item.Id;
          }
          Save(item);
        }
      }

      // office order data ids
      _maxOfficeOrderDataId = 0;
      if (data.ContainsKey(typeof(OfficeOrderData)))
      {
        foreach (var item in data[typeof(OfficeOrderData)].Cast<OfficeOrderData>())
        {
          if (item.Id > _maxOfficeOrderDataId)
          {
            _maxOfficeOrderDataId = item.Id;
          }
          Save(item);
        }
      }

      // office package ids
      _maxOfficePackageId = 0;
      if (data.ContainsKey(typeof(OfficePackage)))
      {
        foreach (var item in data[typeof(OfficePackage)].Cast<OfficePackage>())
        {
          if (item.Id > _maxOfficePackageId)
          {
            _maxOfficePackageId = item.Id;
          }
          Save(item);
        }
      }

      if (data.ContainsKey(typeof(OfficeOrderSlotState)))
      {
        foreach (var item in data[typeof(OfficeOrderSlotState)].Cast<OfficeOrderSlotState>())
        {
          Save(item);
        }
      }

      // office request ids
      _maxOfficeRequestId = 0;
      if (data.ContainsKey(typeof(OfficeRequest)))
      {
        foreach (var item in data[typeof(OfficeRequest)].Cast<OfficeRequest>())
        {
          if (item.Id > _maxOfficeRequestId)
          {
            _maxOfficeRequestId = item.Id;
          }
          Save(item);
        }
      }

      // bet ids
      _maxBetId = 0;
      if (data.ContainsKey(typeof(Bet)))
      {
        foreach (var item in data[typeof(Bet)].Cast<Bet>())
        {
          if (item.Id > _maxBetId)
          {
            _maxBetId = item.Id;
          }
          Save(item);
        }
      }

      if (data.ContainsKey(typeof(RateChange)))
      {
        foreach (var item in data[typeof(RateChange)].Cast<RateChange>())
        {
          Save(item);
        }
      }

      // Once every type is stored, the three migrations run again. A snapshot from before a
      // migration is then brought up to date, and each migration still returns early if its flag
      // is already above zero.
      if (data.ContainsKey(typeof(ShopSlotState)))
      {
        foreach (var item in data[typeof(ShopSlotState)].Cast<ShopSlotState>())
        {
          Save(item);
        }
      }

      // ensure Update 0.4.0 execution
      Process000400UpdateIfNeed();
      // ensure Update 0.4.0.3 execution
      Process000403UpdateIfNeed();
      // ensure Update 0.5.0.0 execution
      Process000500UpdateIfNeed();
    }

    #region InventoryFarms

    /// <summary>
    /// Rebuilds the farm cache from Data and raises _maxFarmId to the highest stored Id.
    /// </summary>
    void LoadInventoryFarms()
    {
      _inventoryFarms.Clear();
      foreach (var farm in Data.GetData<InventoryFarm>())
      {
        if (farm.Id > _maxFarmId)
        {
          _maxFarmId = farm.Id;
        }

        _inventoryFarms[farm.Id] = farm;
      }
    }

    /// <summary>
    /// Id 0 marks a farm that has never been saved. It gets the next id, then is cached and
    /// written. A farm that already has an id is simply overwritten under that id.
    /// </summary>
    public void Save(InventoryFarm farm)
    {
      if (farm.Id == 0)
      {
        // All six values are read through their getters before Id changes and set again through
        // their setters afterwards. Whatever the farm reported under Id 0 is what it keeps under
        // its new id. Each id-keyed Save below follows the same pattern.
        var farmType = farm.GetFarmType();
        var workingMoneyLeft = farm.GetWorkingMoneyLeft();
        var currency = farm.GetCurrency();
        var price = farm.GetPrice();
        var startTime = farm.GetStartTime();
        var normalDuration = farm.IsNormalDuration();

        // Increment comes before assignment, so when _maxFarmId is 12 the new farm gets 13.
        _maxFarmId++;
        farm.Id = _maxFarmId;

        farm.SetFarmType(farmType);
        farm.SetWorkingMoneyLeft(workingMoneyLeft);
        farm.SetCurrency(currency);
        farm.SetPrice(price);
        farm.SetStartTime(startTime);
        farm.SetNormalDuration(normalDuration);
      }

      _inventoryFarms[farm.Id] = farm;

      Data.Save(farm);
    }

    /// <summary>
    /// Returns a new list on each call, in the dictionary's enumeration order, which is not sorted
    /// by id.
    /// </summary>
    public List<InventoryFarm> GetFarms()
    {
      return _inventoryFarms.Values.ToList();
    }

    /// <summary>
    /// Returns null for an unknown id, including 0.
    /// </summary>
    public InventoryFarm GetFarm(int id)
    {
      if (_inventoryFarms.ContainsKey(id))
      {
        return _inventoryFarms[id];
      }
      return null;
    }

    /// <summary>
    /// Data.Delete is called even when the farm is not cached. _maxFarmId is not lowered, so the
    /// freed id is not handed out again until a later Load finds a lower maximum among the
    /// remaining records.
    /// </summary>
    public void Delete(InventoryFarm inventoryFarm)
    {
      if (_inventoryFarms.ContainsKey(inventoryFarm.Id))
      {
        _inventoryFarms.Remove(inventoryFarm.Id);
      }

      Data.Delete(inventoryFarm);
    }

    #endregion

    #region FarmSlotStates

    /// <summary>
    /// Farm slot states are keyed by their int Slot and have no id counter. A later row for the
    /// same slot replaces an earlier one.
    /// </summary>
    private void LoadSlotStates()
    {
      _slotStates.Clear();
      foreach (var item in Data.GetData<FarmSlotState>())
      {
        _slotStates[item.Slot] = item;
      }
    }

    /// <summary>
    /// Saving a state for a slot that already has one replaces the cached entry.
    /// </summary>
    public void Save(FarmSlotState slotState)
    {
      _slotStates[slotState.Slot] = slotState;
      Data.Save(slotState);
    }

    public List<FarmSlotState> GetSlotStates()
    {
      return _slotStates.Values.ToList();
    }

    /// <summary>
    /// Never returns null. A slot with no state gets an empty one, with FarmId 0 and an empty hash,
    /// and that state is saved immediately, so even a read can write to Data.
    /// </summary>
    public FarmSlotState GetSlotState(int slot)
    {
      if (_slotStates.ContainsKey(slot))
      {
        return _slotStates[slot];
      }

      var slotState = new FarmSlotState {Slot = slot, FarmId = 0, FarmIdHash = String.Empty};
      Save(slotState);

      return slotState;
    }

    #endregion

    #region Orders

    /// <summary>
    /// Rebuilds the order cache and raises _maxOrderDataId to the highest stored Id.
    /// </summary>
    void LoadOrderData()
    {
      _orderDatas.Clear();
      foreach (var order in Data.GetData<OrderData>())
      {
        if (order.Id > _maxOrderDataId)
        {
          _maxOrderDataId = order.Id;
        }

        _orderDatas[order.Id] = order;
      }
    }

    /// <summary>
    /// An order with Id 0 gets the next order id, and its farm type and price are carried over
    /// unchanged.
    /// </summary>
    public void Save(OrderData orderData)
    {
      if (orderData.Id == 0)
      {
        var farmType = orderData.GetFarmType();
        var price = orderData.GetPrice();

        _maxOrderDataId++;
        orderData.Id = _maxOrderDataId;

        orderData.SetFarmType(farmType);
        orderData.SetPrice(price);
      }

      _orderDatas[orderData.Id] = orderData;

      Data.Save(orderData);
    }

    public List<OrderData> GetOrderDatas()
    {
      return _orderDatas.Values.ToList();
    }

    public OrderData GetOrderData(int id)
    {
      if (_orderDatas.ContainsKey(id))
      {
        return _orderDatas[id];
      }

      return null;
    }

    /// <summary>
    /// Removes the order from the cache if present and always asks Data to delete it. The counter
    /// stays as it is.
    /// </summary>
    public void Delete(OrderData orderData)
    {
      if (_orderDatas.ContainsKey(orderData.Id))
      {
        _orderDatas.Remove(orderData.Id);
      }

      Data.Delete(orderData);
    }

    #endregion

    #region Packages

    /// <summary>
    /// Rebuilds the package cache and raises _maxPackageId to the highest stored Id.
    /// </summary>
    void LoadPackages()
    {
      _packages.Clear();
      foreach (var package in Data.GetData<Package>())
      {
        if (package.Id > _maxPackageId)
        {
          _maxPackageId = package.Id;
        }

        _packages[package.Id] = package;
      }
    }

    /// <summary>
    /// A package with Id 0 gets the next package id, keeping its farm type, duration and start
    /// time.
    /// </summary>
    public void Save(Package package)
    {
      if (package.Id == 0)
      {
        var farmType = package.GetFarmType();
        var duration = package.GetDuration();
        var startTime = package.GetStartTime();

        _maxPackageId++;
        package.Id = _maxPackageId;

        package.SetFarmType(farmType);
        package.SetDuration(duration);
        package.SetStartTime(startTime);
      }

      _packages[package.Id] = package;

      Data.Save(package);
    }

    public List<Package> GetPackages()
    {
      return _packages.Values.ToList();
    }

    public Package GetPackage(int id)
    {
      if (_packages.ContainsKey(id))
      {
        return _packages[id];
      }

      return null;
    }

    /// <summary>
    /// Data.Delete runs whether or not the package was cached.
    /// </summary>
    public void Delete(Package package)
    {
      if (_packages.ContainsKey(package.Id))
      {
        _packages.Remove(package.Id);
      }

      Data.Delete(package);
    }

    #endregion

    #region FleaMarketProducts

    /// <summary>
    /// Rebuilds the flea market cache and raises _maxFleaMarketProductId to the highest stored Id.
    /// </summary>
    void LoadFleaMarketProducts()
    {
      _fleaMarketProducts.Clear();
      foreach (var product in Data.GetData<FleaMarketProduct>())
      {
        if (product.Id > _maxFleaMarketProductId)
        {
          _maxFleaMarketProductId = product.Id;
        }

        _fleaMarketProducts[product.Id] = product;
      }
    }

    /// <summary>
    /// A product with Id 0 gets the next product id. Its six values, including the linked farm id
    /// and result price, are carried over unchanged.
    /// </summary>
    public void Save(FleaMarketProduct product)
    {
      if (product.Id == 0)
      {
        var farmId = product.GetFarmId();
        var duration = product.GetDuration();
        var startTime = product.GetStartTime();
        var price = product.GetPrice();
        var priceUpdateTime = product.GetPriceUpdateTime();
        var resultPrice = product.GetResultPrice();

        _maxFleaMarketProductId++;
        product.Id = _maxFleaMarketProductId;

        product.SetFarmId(farmId);
        product.SetDuration(duration);
        product.SetStartTime(startTime);
        product.SetPrice(price);
        product.SetPriceUpdateTime(priceUpdateTime);
        product.SetResultPrice(resultPrice);
      }

      _fleaMarketProducts[product.Id] = product;

      Data.Save(product);
    }

    public List<FleaMarketProduct> GetFleaMarketProducts()
    {
      return _fleaMarketProducts.Values.ToList();
    }

    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public FleaMarketProduct GetFleaMarketProduct(int id)
    {
      if (_fleaMarketProducts.ContainsKey(id))
      {
        return _fleaMarketProducts[id];
      }

      return null;
    }

    public void Delete(FleaMarketProduct product)
    {
      if (_fleaMarketProducts.ContainsKey(product.Id))
      {
        _fleaMarketProducts.Remove(product.Id);
      }

      Data.Delete(product);
    }

    #endregion

    #region OfficeOrderDatas
    /// <summary>
    /// Rebuilds the office order cache and raises _maxOfficeOrderDataId to the highest stored Id.
    /// </summary>
    void LoadOfficeOrderData()
    {
      _officeOrderDatas.Clear();
      foreach (var order in Data.GetData<OfficeOrderData>())
      {
        if (order.Id > _maxOfficeOrderDataId)
        {
          _maxOfficeOrderDataId = order.Id;
        }

        _officeOrderDatas[order.Id] = order;
      }
    }

    /// <summary>
    /// An office order with Id 0 gets the next office order id, keeping its farm type, price and
    /// count.
    /// </summary>
    public void Save(OfficeOrderData officeOrderData)
    {
      if (officeOrderData.Id == 0)
      {
        var farmType = officeOrderData.GetFarmType();
        var price = officeOrderData.GetPrice();
        var count = officeOrderData.GetCount();

        _maxOfficeOrderDataId++;
        officeOrderData.Id = _maxOfficeOrderDataId;

        officeOrderData.SetFarmType(farmType);
        officeOrderData.SetPrice(price);
        officeOrderData.SetCount(count);
      }

      _officeOrderDatas[officeOrderData.Id] = officeOrderData;

      Data.Save(officeOrderData);
    }

    public List<OfficeOrderData> GetOfficeOrderDatas()
    {
      return _officeOrderDatas.Values.ToList();
    }

    public OfficeOrderData GetOfficeOrderData(int id)
    {
      if (_officeOrderDatas.ContainsKey(id))
      {
        return _officeOrderDatas[id];
      }

      return null;
    }

    public void Delete(OfficeOrderData officeOrderData)
    {
      if (_officeOrderDatas.ContainsKey(officeOrderData.Id))
      {
        _officeOrderDatas.Remove(officeOrderData.Id);
      }
      Data.Delete(officeOrderData);
    }
    #endregion

    #region OfficePackages
    /// <summary>
    /// Rebuilds the office package cache and raises _maxOfficePackageId to the highest stored Id.
    /// </summary>
    void LoadOfficePackages()
    {
      _officePackages.Clear();
      foreach (var officePackage in Data.GetData<OfficePackage>())
      {
        if (officePackage.Id > _maxOfficePackageId)
        {
          _maxOfficePackageId = officePackage.Id;
        }

        _officePackages[officePackage.Id] = officePackage;
      }
    }

    /// <summary>
    /// An office package with Id 0 gets the next id, keeping its farm type, start time and count.
    /// </summary>
    public void Save(OfficePackage officePackage)
    {
      if (officePackage.Id == 0)
      {
        var farmType = officePackage.GetFarmType();
        var startTime = officePackage.GetStartTime();
        var count = officePackage.GetCount();

        _maxOfficePackageId++;
        officePackage.Id = _maxOfficePackageId;

        officePackage.SetFarmType(farmType);
        officePackage.SetStartTime(startTime);
        officePackage.SetCount(count);
      }

      _officePackages[officePackage.Id] = officePackage;

      Data.Save(officePackage);
    }

    public List<OfficePackage> GetOfficePackages()
    {
      return _officePackages.Values.ToList();
    }

    public OfficePackage GetOfficePackage(int id)
    {
      if (_officePackages.ContainsKey(id))
      {
        return _officePackages[id];
      }

      return null;
    }

    public void Delete(OfficePackage officePackage)
    {
      if (_officePackages.ContainsKey(officePackage.Id))
      {
        _officePackages.Remove(officePackage.Id);
      }

      Data.Delete(officePackage);
    }
    #endregion

    #region OfficeOrderSlotStates

    /// <summary>
    /// After loading the stored rows, this creates a state for every OfficeOrderSlot value except
    /// None that has no row. Each new state has order id 0 and package id 0, and is saved right
    /// away. On a fresh store, every slot gets a row on the first Load.
    /// </summary>
    void LoadOfficeOrderSlotStates()
    {
      _officeOrderSlotStates.Clear();
      foreach (var item in Data.GetData<OfficeOrderSlotState>())
      {
        _officeOrderSlotStates[item.Slot] = item;
      }

      var allSlots = Enum.GetValues(typeof(OfficeOrderSlot)).Cast<OfficeOrderSlot>().Where(slot => slot != OfficeOrderSlot.None);
      foreach (var slot in allSlots)
      {
        if (!_officeOrderSlotStates.ContainsKey(slot))
        {
          var officeOrderSlotState = new OfficeOrderSlotState {Slot = slot};
          officeOrderSlotState.SetOfficeOrderId(0);
          officeOrderSlotState.SetOfficePackageId(0);

          _officeOrderSlotStates[slot] = officeOrderSlotState;
          Save(officeOrderSlotState);
        }
      }
    }

    public void Save(OfficeOrderSlotState officeOrderSlotState)
    {
      _officeOrderSlotStates[officeOrderSlotState.Slot] = officeOrderSlotState;
      Data.Save(officeOrderSlotState);
    }

    public List<OfficeOrderSlotState> GetOfficeOrderSlotStates()
    {
      return _officeOrderSlotStates.Values.ToList();
    }

    /// <summary>
    /// Casts the int to OfficeOrderSlot. Unlike the farm and shop slot getters, it returns null
    /// instead of creating a state, which after Load happens only for None or for values the enum
    /// does not define.
    /// </summary>
    public OfficeOrderSlotState GetOfficeOrderSlotState(int id)
    {
      if (_officeOrderSlotStates.ContainsKey((OfficeOrderSlot) id))
      {
        return _officeOrderSlotStates[(OfficeOrderSlot) id];
      }

      return null;
    }
    #endregion

    #region OfficeRequests
    /// <summary>
    /// Rebuilds the office request cache and raises _maxOfficeRequestId to the highest stored Id.
    /// </summary>
    void LoadOfficeRequests()
    {
      _officeRequests.Clear();
      foreach (var request in Data.GetData<OfficeRequest>())
      {
        if (request.Id > _maxOfficeRequestId)
        {
          _maxOfficeRequestId = request.Id;
        }

        _officeRequests[request.Id] = request;
      }
    }

    /// <summary>
    /// A request with Id 0 gets the next request id, keeping its farm type, price and count.
    /// </summary>
    public void Save(OfficeRequest request)
    {
      if (request.Id == 0)
      {
        var farmType = request.GetFarmType();
        var price = request.GetPrice();
        var count = request.GetCount();

        _maxOfficeRequestId++;
        request.Id = _maxOfficeRequestId;

        request.SetFarmType(farmType);
        request.SetPrice(price);
        request.SetCount(count);
      }

      _officeRequests[request.Id] = request;

      Data.Save(request);
    }

    public List<OfficeRequest> GetOfficeRequests()
    {
      return _officeRequests.Values.ToList();
    }

    public OfficeRequest GetOfficeRequest(int id)
    {
      if (_officeRequests.ContainsKey(id))
      {
        return _officeRequests[id];
      }

      return null;
    }

    public void Delete(OfficeRequest officeRequest)
    {
      if (_officeRequests.ContainsKey(officeRequest.Id))
      {
        _officeRequests.Remove(officeRequest.Id);
      }

      Data.Delete(officeRequest);
    }
    #endregion

    #region Bets

    /// <summary>
    /// Rebuilds the bet cache and raises _maxBetId to the highest stored Id.
    /// </summary>
    void LoadBets()
    {
      _bets.Clear();
      foreach (var bet in Data.GetData<Bet>())
      {
        if (bet.Id > _maxBetId)
        {
          _maxBetId = bet.Id;
        }

        _bets[bet.Id] = bet;
      }
    }

    /// <summary>
    /// A bet with Id 0 gets the next bet id. Its value, start time, start rate, forecast and result
    /// are carried over unchanged.
    /// </summary>
    public void Save(Bet bet)
    {
      if (bet.Id == 0)
      {
        var betValue = bet.GetBetValue();
        var startTime = bet.GetStartTime();
        var startRate = bet.GetStartRate();
        var exactForecast = bet.GetExactForecast();
        var result = bet.GetResult();

        _maxBetId++;
        bet.Id = _maxBetId;

        bet.SetBetValue(betValue);
        bet.SetStartTime(startTime);
        bet.SetStartRate(startRate);
        bet.SetExactForecast(exactForecast);
        bet.SetResult(result);
      }

      _bets[bet.Id] = bet;

      Data.Save(bet);
    }

    public List<Bet> GetBets()
    {
      return _bets.Values.ToList();
    }

    public Bet GetBet(int id)
    {
      if (_bets.ContainsKey(id))
      {
        return _bets[id];
      }

      return null;
    }

    public void Delete(Bet bet)
    {
      if (_bets.ContainsKey(bet.Id))
      {
        _bets.Remove(bet.Id);
      }

      Data.Delete(bet);
    }

    #endregion

    #region RateChanges

    /// <summary>
    /// Loads all rate changes, sorts them by Time oldest first, and keeps only the newest ten for
    /// each currency in CurrencyItem.Cryptocurrencies. Currencies not in that collection are kept
    /// untrimmed.
    /// </summary>
    void LoadRateChanges()
    {
      _rateChanges.Clear();

      var rateChanges = Data.GetData<RateChange>().ToList();
      // Ascending by Time. List.Sort is not stable, so changes with equal Time may end up in any
      // order.
      rateChanges.Sort((rc1, rc2) =>
      rc1.Time > rc2.Time ? 1 :
      rc1.Time == rc2.Time ? 0 :
      -1);

      foreach (var currency in CurrencyItem.Cryptocurrencies)
      {
        var changes = rateChanges.Where(c => c.Currency == currency).ToList();
        if (changes.Count > 10)
        {
          // Takes the last ten in time order. With 13 changes for a currency, GetRange(3, 10)
          // keeps the 4th oldest onwards, and that 4th oldest becomes oldestKeptChange.
          changes = changes.GetRange(changes.Count - 10, 10);
          var oldestKeptChange = changes[0];
          // The same trimming is requested from storage through Data.DeleteAll, passing the oldest
          // kept change, false, and a filter that pairs the column name Currency with this
          // currency.
          Data.DeleteAll<RateChange>(oldestKeptChange, false, new List<Branovia.BitcoinDealer.Library.Collections.Tuple<string, object>> 
          { 
            new Branovia.BitcoinDealer.Library.Collections.Tuple<string, object>("Currency", currency)
          });
          // Drops only changes strictly older than the oldest kept one, so a change with exactly
          // the same Time stays in the list.
          rateChanges.RemoveAll(change => (change.Currency == currency) && (change.Time < oldestKeptChange.Time));
        }
      }

      _rateChanges.AddRange(rateChanges);
    }

    public List<RateChange> GetRateChanges()
    {
      // Returns a copy of the list, so callers cannot reorder or shrink the cache. The RateChange
      // instances themselves are shared.
      return new List<RateChange>(_rateChanges);
    }

    /// <summary>
    /// Appended to the end without sorting or trimming. The ten-per-currency cap is applied again
    /// only at the next Load.
    /// </summary>
    public void Save(RateChange rateChange)
    {
      _rateChanges.Add(rateChange);
      Data.Save(rateChange);
    }

    #endregion

    #region Shop

    /// <summary>
    /// Shop slot states are keyed by their ShopSlot. A later row for the same slot replaces an
    /// earlier one.
    /// </summary>
    private void LoadShopSlotStates()
    {
      _shopSlotStates.Clear();
      foreach (var item in Data.GetData<ShopSlotState>())
      {
        _shopSlotStates[item.Slot] = item;
      }
    }

    public void Save(ShopSlotState slotState)
    {
      _shopSlotStates[slotState.Slot] = slotState;
      Data.Save(slotState);
    }

    public List<ShopSlotState> GetShopSlotStates()
    {
      return _shopSlotStates.Values.ToList();
    }

    /// <summary>
    /// Never returns null. A slot with no state gets one with FarmType.None, which is saved
    /// immediately.
    /// </summary>
    public ShopSlotState GetShoplotState(ShopSlot slot)
    {
      if (_shopSlotStates.ContainsKey(slot))
      {
        return _shopSlotStates[slot];
      }

      var slotState = new ShopSlotState { Slot = slot, FarmType = FarmType.None };
      Save(slotState);

      return slotState;
    }

    #endregion

    /// <summary>
    /// One-time 0.4.0 migration. It restarts every farm at the current game timer and rescales its
    /// working money left. It also resets the update time of every ElectricityUtils counter, once
    /// per farm, so with no farms the counters are left as they are.
    /// </summary>
    void Process000400UpdateIfNeed()
    {
      if (GetLong(Update000400Processsed) > 0)
      {
        return;
      }

      // The farms are copied into a list first, because Save writes into _inventoryFarms and
      // changing a dictionary while enumerating its values can throw.
      var farms = new List<InventoryFarm>(_inventoryFarms.Values);
      foreach (var farm in farms)
      {
        farm.SetStartTime(BitcoinStaticContainer.FarmTimeKeeper.GetGameTimer());

        var typeItem = FarmTypeItem.Items[farm.FarmType];
        // Computes WorkingMoney × left ÷ WorkingTime in double, then truncates to long. For
        // example, WorkingMoney 200, WorkingTime 100 and 30 left give 60.
        farm.SetWorkingMoneyLeft((long)((double)typeItem.WorkingMoney.Value * farm.GetWorkingMoneyLeft() / typeItem.WorkingTime.Value));

        foreach (var counterType in Enum.GetValues(typeof(ElectricityUtils.CounterType)).Cast<ElectricityUtils.CounterType>())
        {
          ElectricityUtils.SetUpdateTime(counterType, 0);
        }

        Save(farm);
      }

      // The flag is set only after every farm has been saved. If the loop throws, the whole
      // migration runs again on the next Load or ApplyData.
      SetLong(Update000400Processsed, 1);
    }

    private void Process000403UpdateIfNeed()
    {
      if (GetLong(Update000403Processsed) > 0)
      {
        return;
      }

      var farms = new List<InventoryFarm>(_inventoryFarms.Values);
      foreach (var farm in farms)
      {
        farm.SetNormalDuration(true);
        Save(farm);
      }

      SetLong(Update000403Processsed, 1);
    }

    private void Process000500UpdateIfNeed()
    {
      if (GetLong(Update000500Processsed) > 0)
      {
        return;
      }

      var products = new List<FleaMarketProduct>(_fleaMarketProducts.Values);
      foreach (var product in products)
      {
        var farm = GetFarm(product.FarmId);
        if (farm != null)
        {
          // The result price never falls below the product's own Price. For example, a utility
          // price of 500 and a Price of 650 give 650.
          product.SetResultPrice(Math.Max(FleaMarketUtils.GetResultPrice(farm.FarmType), product.Price));
          Save(product);
        }
        else
        {
          // A product whose FarmId matches no cached farm is removed from both the cache and Data.
          Delete(product);
        }
      }

      SetLong(Update000500Processsed, 1);
    }
  }
}
