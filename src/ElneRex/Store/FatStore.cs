/*
 * Declares the game's whole store catalog for the Soomla store library: two virtual currencies, 59
 * virtual goods and five categories. Each one is built once as a static field from the string
 * constants at the top, which hold app-store product ids and in-game item ids. The library reads
 * the catalog through the IStoreAssets methods at the end, which return arrays of these shared
 * static instances. Categories and virtual-item purchases refer to items only by item id strings.
 * Every equippable good uses the category equipping model, so the category lists also decide which
 * goods displace one another when equipped.
 */
using System.Collections.Generic;
using Soomla.Store;
 
namespace ElneRex.Store {
/// <summary>
/// Implements IStoreAssets, the interface the store library reads its catalog from. The class has
/// no instance fields, so every instance hands out the same shared static objects, and a change to
/// one good through any instance shows up everywhere.
/// </summary>
public class FatStore : IStoreAssets {
	// MARKET ITEMS //
	public const string REMOVE_ADVERTS_01_PRODUCT_ID = "bbase_noads";
	
	/// <summary>
	/// Product ids sent to the app store's billing when a character is bought for real money. Each
	/// one must match a product set up in the store listing, or that character's purchase fails.
	/// Each product id pairs with the item id of the same name in the GOODS block below.
	/// </summary>
	public const string CHARACTER_ROOKIE_PRODUCT_ID = "bbase_rookie";
	public const string CHARACTER_BALTIMORE_PRODUCT_ID = "bbase_baltimore";
	public const string CHARACTER_BOSTON_PRODUCT_ID = "bbase_boston";
	public const string CHARACTER_WINDYCITY_PRODUCT_ID = "bbase_windycity";
	public const string CHARACTER_CLEVELAND_PRODUCT_ID = "bbase_cleveland";
	public const string CHARACTER_DETROIT_PRODUCT_ID = "bbase_detroit";
	public const string CHARACTER_HOUSTON_PRODUCT_ID = "bbase_houston";
	public const string CHARACTER_KANSAS_PRODUCT_ID = "bbase_kansas";
	public const string CHARACTER_LOSANGELES_PRODUCT_ID = "bbase_losangeles";
	public const string CHARACTER_MINNESOTA_PRODUCT_ID = "bbase_minnesota";
	/// <summary>
	/// This id and CHARACTER_NEWYORK_PRODUCT_ID further down are two different products for two
	/// different goods; don't merge them.
	/// </summary>
	public const string CHARACTER_NEWYORKEES_PRODUCT_ID = "bbase_newyorkees";
	public const string CHARACTER_OAKLAND_PRODUCT_ID = "bbase_oakland";
	public const string CHARACTER_SEATTLE_PRODUCT_ID = "bbase_seattle";
	public const string CHARACTER_TAMPABAY_PRODUCT_ID = "bbase_tampabay";
	public const string CHARACTER_TEXAS_PRODUCT_ID = "bbase_texas";
	public const string CHARACTER_TORONTO_PRODUCT_ID = "bbase_toronto";
	public const string CHARACTER_ARIZONA_PRODUCT_ID = "bbase_arizona";
	public const string CHARACTER_ATLANTA_PRODUCT_ID = "bbase_atlanta";
	public const string CHARACTER_CHICAGO_PRODUCT_ID = "bbase_chicago";
	public const string CHARACTER_CINCINNATI_PRODUCT_ID = "bbase_cincinnati";
	public const string CHARACTER_COLORADO_PRODUCT_ID = "bbase_colorado";
	/// <summary>
	/// Separate from CHARACTER_LOSANGELES_PRODUCT_ID. Each has its own good, priced and sold
	/// independently.
	/// </summary>
	public const string CHARACTER_LA_TEAM_PRODUCT_ID = "bbase_la_team";
	public const string CHARACTER_MIAMI_PRODUCT_ID = "bbase_miami";
	public const string CHARACTER_MILWAUKEE_PRODUCT_ID = "bbase_milwaukee";
	public const string CHARACTER_NEWYORK_PRODUCT_ID = "bbase_newyork";
	public const string CHARACTER_PHILADELPHIA_PRODUCT_ID = "bbase_philadelphia";
	public const string CHARACTER_PITTSBURGH_PRODUCT_ID = "bbase_pittsburgh";
	public const string CHARACTER_SANDIEGO_PRODUCT_ID = "bbase_sandiego";
	public const string CHARACTER_SANFRANCISCO_PRODUCT_ID = "bbase_sanfrancisco";
	public const string CHARACTER_STLOUIS_PRODUCT_ID = "bbase_stlouis";
	public const string CHARACTER_WASHINGTON_PRODUCT_ID = "bbase_washington";
	/// <summary>
	/// From here to Kaimana the ids follow the same bbase_ prefix as the team characters, and they
	/// are wired to goods in exactly the same way.
	/// </summary>
	public const string CHARACTER_RAGNAR_PRODUCT_ID = "bbase_ragnar";
	public const string CHARACTER_ABOMINABLE_PRODUCT_ID = "bbase_abominable";
	public const string CHARACTER_KNUT_PRODUCT_ID = "bbase_knut";
	public const string CHARACTER_DARWIN_PRODUCT_ID = "bbase_darwin";
	public const string CHARACTER_LOSTBOY_PRODUCT_ID = "bbase_lostboy";
	public const string CHARACTER_PERCY_PRODUCT_ID = "bbase_percy";
	public const string CHARACTER_GINGER_PRODUCT_ID = "bbase_ginger";
	public const string CHARACTER_GUMMY_PRODUCT_ID = "bbase_gummy";
	public const string CHARACTER_VIOLET_PRODUCT_ID = "bbase_violet";
	public const string CHARACTER_NEIL_PRODUCT_ID = "bbase_neil";
	public const string CHARACTER_ZEEBO_PRODUCT_ID = "bbase_zeebo";
	public const string CHARACTER_ROBBIE_PRODUCT_ID = "bbase_robbie";
	public const string CHARACTER_EMBER_PRODUCT_ID = "bbase_ember";
	public const string CHARACTER_DJINN_PRODUCT_ID = "bbase_djinn";
	public const string CHARACTER_SCORCH_PRODUCT_ID = "bbase_scorch";
	public const string CHARACTER_MAKO_PRODUCT_ID = "bbase_mako";
	public const string CHARACTER_HARTLEY_PRODUCT_ID = "bbase_hartley";
	public const string CHARACTER_KAIMANA_PRODUCT_ID = "bbase_kaimana";
	
	/// <summary>
	/// Market product ids for the six collection sets. Each set good below sells for 1.99 through
	/// the market, so each id needs a matching store product at that price.
	/// </summary>
	public const string COLLECTION_SET_JUNGLE_PRODUCT_ID = "bbase_jungleset";
	public const string COLLECTION_SET_SNOW_PRODUCT_ID = "bbase_snowset";
	public const string COLLECTION_SET_CANDY_PRODUCT_ID = "bbase_candyset";
	public const string COLLECTION_SET_SPACE_PRODUCT_ID = "bbase_spaceset";
	public const string COLLECTION_SET_VOLCANIC_PRODUCT_ID = "bbase_volcanicset";
	public const string COLLECTION_SET_BEACH_PRODUCT_ID = "bbase_beachset";
	
	/// <summary>
	/// Market product ids for the two bats. Like the sets, each is bought with real money at 1.99.
	/// </summary>
	public const string BASEBALL_BAT_GOLDEN_PRODUCT_ID = "bbase_goldenbat";
	public const string BASEBALL_BAT_FREEDOM_PRODUCT_ID = "bbase_freedombat";

	// CURRENCIES //
	public const string COINS_CURRENCY_ITEM_ID = "currency_coins";
	/// <summary>
	/// Item id of the locker-keys currency. DOOR_OPEN_01_GOOD is priced against this id, so
	/// renaming it without changing that purchase type breaks door purchases.
	/// </summary>
	public const string LOCKER_KEYS_CURRENCY_ITEM_ID = "currency_locker_keys";

	// GOODS //
	public const string DOOR_OPEN_01_ITEM_ID = "door_open_01";
	/// <summary>
	/// Must stay equal to the literal item id written in REMOVE_ADVERTS_01_GOOD's constructor.
	/// ADVERTS_CATEGORY lists this constant, not the literal, so the two strings have to match for
	/// the good to land in that category.
	/// </summary>
	public const string REMOVE_ADVERTS_01_ITEM_ID = "remove_adverts_01";
	
	/// <summary>
	/// The only character item id that doesn't follow the character_&lt;name&gt; pattern of the
	/// other 48. It can't be rebuilt from the character's name, so refer to it through this
	/// constant.
	/// </summary>
	public const string CHARACTER_ROOKIE_ITEM_ID = "character_default";
	/// <summary>
	/// The library keys each good's balance and equipped state by its item id. These strings are
	/// therefore the handles the rest of the game uses to ask whether a character is owned or
	/// equipped, and every character id also appears once in CHARACTERS_CATEGORY.
	/// </summary>
	public const string CHARACTER_BALTIMORE_ITEM_ID = "character_baltimore";
	public const string CHARACTER_BOSTON_ITEM_ID = "character_boston";
	/// <summary>
	/// This good is distinct from character_chicago further down. Both exist side by side in the
	/// category and in GetGoods.
	/// </summary>
	public const string CHARACTER_WINDYCITY_ITEM_ID = "character_windycity";
	public const string CHARACTER_CLEVELAND_ITEM_ID = "character_cleveland";
	public const string CHARACTER_DETROIT_ITEM_ID = "character_detroit";
	public const string CHARACTER_HOUSTON_ITEM_ID = "character_houston";
	public const string CHARACTER_KANSAS_ITEM_ID = "character_kansas";
	public const string CHARACTER_LOSANGELES_ITEM_ID = "character_losangeles";
	public const string CHARACTER_MINNESOTA_ITEM_ID = "character_minnesota";
	/// <summary>
	/// This good is distinct from character_newyork. Owning or equipping one says nothing about the
	/// other.
	/// </summary>
	public const string CHARACTER_NEWYORKEES_ITEM_ID = "character_newyorkees";
	public const string CHARACTER_OAKLAND_ITEM_ID = "character_oakland";
	public const string CHARACTER_SEATTLE_ITEM_ID = "character_seattle";
	public const string CHARACTER_TAMPABAY_ITEM_ID = "character_tampabay";
	public const string CHARACTER_TEXAS_ITEM_ID = "character_texas";
	public const string CHARACTER_TORONTO_ITEM_ID = "character_toronto";
	public const string CHARACTER_ARIZONA_ITEM_ID = "character_arizona";
	public const string CHARACTER_ATLANTA_ITEM_ID = "character_atlanta";
	public const string CHARACTER_CHICAGO_ITEM_ID = "character_chicago";
	public const string CHARACTER_CINCINNATI_ITEM_ID = "character_cincinnati";
	public const string CHARACTER_COLORADO_ITEM_ID = "character_colorado";
	/// <summary>
	/// This good is distinct from character_losangeles. Each has its own item id, good and product.
	/// </summary>
	public const string CHARACTER_LA_TEAM_ITEM_ID = "character_la_team";
	public const string CHARACTER_MIAMI_ITEM_ID = "character_miami";
	public const string CHARACTER_MILWAUKEE_ITEM_ID = "character_milwaukee";
	public const string CHARACTER_NEWYORK_ITEM_ID = "character_newyork";
	public const string CHARACTER_PHILADELPHIA_ITEM_ID = "character_philadelphia";
	public const string CHARACTER_PITTSBURGH_ITEM_ID = "character_pittsburgh";
	public const string CHARACTER_SANDIEGO_ITEM_ID = "character_sandiego";
	public const string CHARACTER_SANFRANCISCO_ITEM_ID = "character_sanfrancisco";
	public const string CHARACTER_STLOUIS_ITEM_ID = "character_stlouis";
	public const string CHARACTER_WASHINGTON_ITEM_ID = "character_washington";
	/// <summary>
	/// Characters from here on don't follow the city naming of the ones above, but they take part
	/// in the same category and equip rules.
	/// </summary>
	public const string CHARACTER_RAGNAR_ITEM_ID = "character_ragnar";
	public const string CHARACTER_ABOMINABLE_ITEM_ID = "character_abominable";
	public const string CHARACTER_KNUT_ITEM_ID = "character_knut";
	public const string CHARACTER_DARWIN_ITEM_ID = "character_darwin";
	public const string CHARACTER_LOSTBOY_ITEM_ID = "character_lostboy";
	public const string CHARACTER_PERCY_ITEM_ID = "character_percy";
	public const string CHARACTER_GINGER_ITEM_ID = "character_ginger";
	public const string CHARACTER_GUMMY_ITEM_ID = "character_gummy";
	public const string CHARACTER_VIOLET_ITEM_ID = "character_violet";
	public const string CHARACTER_NEIL_ITEM_ID = "character_neil";
	public const string CHARACTER_ZEEBO_ITEM_ID = "character_zeebo";
	public const string CHARACTER_ROBBIE_ITEM_ID = "character_robbie";
	public const string CHARACTER_EMBER_ITEM_ID = "character_ember";
	public const string CHARACTER_DJINN_ITEM_ID = "character_djinn";
	public const string CHARACTER_SCORCH_ITEM_ID = "character_scorch";
	public const string CHARACTER_MAKO_ITEM_ID = "character_mako";
	public const string CHARACTER_HARTLEY_ITEM_ID = "character_hartley";
	public const string CHARACTER_KAIMANA_ITEM_ID = "character_kaimana";
	
	/// <summary>
	/// Item ids of the six collection sets. COLLECTION_SET_CATEGORY lists exactly these, which
	/// makes them one equip group separate from the characters.
	/// </summary>
	public const string COLLECTION_SET_JUNGLE_ITEM_ID = "collection_set_jungle";
	public const string COLLECTION_SET_SNOW_ITEM_ID = "collection_set_snow";
	public const string COLLECTION_SET_CANDY_ITEM_ID = "collection_set_candy";
	public const string COLLECTION_SET_SPACE_ITEM_ID = "collection_set_space";
	public const string COLLECTION_SET_VOLCANIC_ITEM_ID = "collection_set_volcanic";
	public const string COLLECTION_SET_BEACH_ITEM_ID = "collection_set_beach";
	
	/// <summary>
	/// Item ids of the two bats. They are grouped in BASEBALL_BATS_CATEGORY, so equipping one bat
	/// unequips the other.
	/// </summary>
	public const string BASEBALL_BAT_GOLDEN_ITEM_ID = "baseball_bat_golden";
	public const string BASEBALL_BAT_FREEDOM_ITEM_ID = "baseball_bat_freedom";

	// CURRENCIES //
	public static VirtualCurrency COINS_CURRENCY = new VirtualCurrency(
		"Coins", 															// name
		"",																	// description
		COINS_CURRENCY_ITEM_ID												// item id
	);

	/// <summary>
	/// Spent by DOOR_OPEN_01_GOOD at one key per purchase. Example: with 3 keys, buying the door
	/// good twice leaves 1 key and a door balance of 2. A further purchase with 0 keys fails in the
	/// library for lack of funds, and nothing is added. No currency pack sells keys, because
	/// GetCurrencyPacks returns none, so keys must be given to the player by other code.
	/// </summary>
	public static VirtualCurrency LOCKER_KEYS_CURRENCY = new VirtualCurrency(
		"Locker Keys",													   	// name
		"",														   			// description
		LOCKER_KEYS_CURRENCY_ITEM_ID										   	// item id
	);

	// GOODS //
	public static VirtualGood DOOR_OPEN_01_GOOD = new SingleUseVG(
		"Door Open",										// name
		"Open a Door",										// description
		DOOR_OPEN_01_ITEM_ID,								// item id
		new PurchaseWithVirtualItem(LOCKER_KEYS_CURRENCY_ITEM_ID, 1)		// purchase type
	);
	
	// Non-Consumables
	public static VirtualGood REMOVE_ADVERTS_01_GOOD = new LifetimeVG(
    	"Remove Adverts",								// name
    	"Remove Ads Forever!",							// description
    	"remove_adverts_01",							// item id
		new PurchaseWithMarket(new MarketItem(REMOVE_ADVERTS_01_PRODUCT_ID, 1.99))			// purchase type
    );
    
    // Characters
	public static EquippableVG CHARACTER_ROOKIE_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Rookie",																	// name
		"Blocky Rookie",												// description
		CHARACTER_ROOKIE_ITEM_ID,											// item id
		new PurchaseWithVirtualItem(CHARACTER_ROOKIE_PRODUCT_ID, 0)							// purchase type
	);

    /// <summary>
    /// This and every character through Kaimana follow one pattern. Each uses the category
    /// equipping model, a name of "#" plus the character, a "Blocky ..." description, its item id,
    /// and a market purchase of its product id at 0.99. Adding a character takes five matching
    /// edits: a product id constant, an item id constant, a good like this one, an entry in
    /// GetGoods, and an entry in CHARACTERS_CATEGORY.
    /// </summary>
    public static EquippableVG CHARACTER_BALTIMORE_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Baltimore",																	// name
		"Blocky Baltimore",												// description
		CHARACTER_BALTIMORE_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_BALTIMORE_PRODUCT_ID, .99)							// purchase type
	);
    /// <summary>
    /// 0.99 is a double literal passed as the market price. The actual charge comes from the store
    /// product named by the product id.
    /// </summary>
    public static EquippableVG CHARACTER_BOSTON_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Boston",																	// name
		"Blocky Boston",												// description
		CHARACTER_BOSTON_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_BOSTON_PRODUCT_ID, .99)							// purchase type
	);
    /// <summary>
    /// Name and description use "WindyCity" with no space. Other multi-word characters keep the
    /// space only in the description.
    /// </summary>
    public static EquippableVG CHARACTER_WINDYCITY_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#WindyCity",																	// name
		"Blocky WindyCity",												// description
		CHARACTER_WINDYCITY_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_WINDYCITY_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_CLEVELAND_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Cleveland",																	// name
		"Blocky Cleveland",												// description
		CHARACTER_CLEVELAND_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_CLEVELAND_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_DETROIT_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Detroit",																	// name
		"Blocky Detroit",												// description
		CHARACTER_DETROIT_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_DETROIT_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_HOUSTON_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Houston",																	// name
		"Blocky Houston",												// description
		CHARACTER_HOUSTON_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_HOUSTON_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_KANSAS_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Kansas",																	// name
		"Blocky Kansas",												// description
		CHARACTER_KANSAS_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_KANSAS_PRODUCT_ID, .99)							// purchase type
	);
    /// <summary>
    /// The name "#LosAngeles" has no space while the description "Blocky Los Angeles" does. Code
    /// that matches on names must use the spaceless form.
    /// </summary>
    public static EquippableVG CHARACTER_LOSANGELES_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#LosAngeles",																	// name
		"Blocky Los Angeles",												// description
		CHARACTER_LOSANGELES_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_LOSANGELES_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_MINNESOTA_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Minnesota",																	// name
		"Blocky Minnesota",												// description
		CHARACTER_MINNESOTA_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_MINNESOTA_PRODUCT_ID, .99)							// purchase type
	);
    /// <summary>
    /// The name "#NewYorkees" is a different string from "#NewYork" further down, so the two
    /// characters can be told apart by name as well as by item id.
    /// </summary>
    public static EquippableVG CHARACTER_NEWYORKEES_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#NewYorkees",																	// name
		"Blocky New Yorkees",												// description
		CHARACTER_NEWYORKEES_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_NEWYORKEES_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_OAKLAND_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Oakland",																	// name
		"Blocky Oakland",												// description
		CHARACTER_OAKLAND_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_OAKLAND_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_SEATTLE_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Seattle",																	// name
		"Blocky Seattle",												// description
		CHARACTER_SEATTLE_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_SEATTLE_PRODUCT_ID, .99)							// purchase type
	);
    /// <summary>
    /// Same split as the other multi-word characters: "#TampaBay" in the name, "Tampa Bay" in the
    /// description.
    /// </summary>
    public static EquippableVG CHARACTER_TAMPABAY_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#TampaBay",																	// name
		"Blocky Tampa Bay",												// description
		CHARACTER_TAMPABAY_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_TAMPABAY_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_TEXAS_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Texas",																	// name
		"Blocky Texas",												// description
		CHARACTER_TEXAS_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_TEXAS_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_TORONTO_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Toronto",																	// name
		"Blocky Toronto",												// description
		CHARACTER_TORONTO_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_TORONTO_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_ARIZONA_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Arizona",																	// name
		"Blocky Arizona",												// description
		CHARACTER_ARIZONA_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_ARIZONA_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_ATLANTA_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Atlanta",																	// name
		"Blocky Atlanta",												// description
		CHARACTER_ATLANTA_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_ATLANTA_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_CHICAGO_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Chicago",																	// name
		"Blocky Chicago",												// description
		CHARACTER_CHICAGO_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_CHICAGO_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_CINCINNATI_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Cincinnati",																	// name
		"Blocky Cincinnati",												// description
		CHARACTER_CINCINNATI_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_CINCINNATI_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_COLORADO_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Colorado",																	// name
		"Blocky Colorado",												// description
		CHARACTER_COLORADO_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_COLORADO_PRODUCT_ID, .99)							// purchase type
	);
    /// <summary>
    /// The only character whose name is an abbreviation, "#LA", while its item id and description
    /// say "la_team" and "LA Team". The name is not derived from the id anywhere in this class.
    /// </summary>
    public static EquippableVG CHARACTER_LA_TEAM_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#LA",																	// name
		"Blocky LA Team",												// description
		CHARACTER_LA_TEAM_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_LA_TEAM_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_MIAMI_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Miami",																	// name
		"Blocky Miami",												// description
		CHARACTER_MIAMI_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_MIAMI_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_MILWAUKEE_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Milwaukee",																	// name
		"Blocky Milwaukee",												// description
		CHARACTER_MILWAUKEE_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_MILWAUKEE_PRODUCT_ID, .99)							// purchase type
	);
    /// <summary>
    /// A separate character from CHARACTER_NEWYORKEES_GOOD, with its own product, item id and slot
    /// in GetGoods.
    /// </summary>
    public static EquippableVG CHARACTER_NEWYORK_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#NewYork",																	// name
		"Blocky New York",												// description
		CHARACTER_NEWYORK_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_NEWYORK_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_PHILADELPHIA_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Philadelphia",																	// name
		"Blocky Philadelphia",												// description
		CHARACTER_PHILADELPHIA_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_PHILADELPHIA_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_PITTSBURGH_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Pittsburgh",																	// name
		"Blocky Pittsburgh",												// description
		CHARACTER_PITTSBURGH_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_PITTSBURGH_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_SANDIEGO_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#SanDiego",																	// name
		"Blocky San Diego",												// description
		CHARACTER_SANDIEGO_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_SANDIEGO_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_SANFRANCISCO_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#SanFrancisco",																	// name
		"Blocky San Francisco",												// description
		CHARACTER_SANFRANCISCO_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_SANFRANCISCO_PRODUCT_ID, .99)							// purchase type
	);
    /// <summary>
    /// The name "#StLouis" drops the space and punctuation that the description keeps as "St
    /// Louis".
    /// </summary>
    public static EquippableVG CHARACTER_STLOUIS_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#StLouis",																	// name
		"Blocky St Louis",												// description
		CHARACTER_STLOUIS_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_STLOUIS_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_WASHINGTON_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Washington",																	// name
		"Blocky Washington",												// description
		CHARACTER_WASHINGTON_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_WASHINGTON_PRODUCT_ID, .99)							// purchase type
	);
    /// <summary>
    /// The first of the non-team characters. Priced and equipped like the team characters, and
    /// listed in the same CHARACTERS_CATEGORY, so it excludes them when equipped.
    /// </summary>
    public static EquippableVG CHARACTER_RAGNAR_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Ragnar",																	// name
		"Blocky Ragnar",												// description
		CHARACTER_RAGNAR_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_RAGNAR_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_ABOMINABLE_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Abominable",																	// name
		"Blocky Abominable",												// description
		CHARACTER_ABOMINABLE_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_ABOMINABLE_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_KNUT_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Knut",																	// name
		"Blocky Knut",												// description
		CHARACTER_KNUT_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_KNUT_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_DARWIN_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Darwin",																	// name
		"Blocky Darwin",												// description
		CHARACTER_DARWIN_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_DARWIN_PRODUCT_ID, .99)							// purchase type
	);
    /// <summary>
    /// "#LostBoy" keeps the no-space naming of the other multi-word characters.
    /// </summary>
    public static EquippableVG CHARACTER_LOSTBOY_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#LostBoy",																	// name
		"Blocky Lost Boy",												// description
		CHARACTER_LOSTBOY_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_LOSTBOY_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_PERCY_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Percy",																	// name
		"Blocky Percy",												// description
		CHARACTER_PERCY_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_PERCY_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_GINGER_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Ginger",																	// name
		"Blocky Ginger",												// description
		CHARACTER_GINGER_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_GINGER_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_GUMMY_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Gummy",																	// name
		"Blocky Gummy",												// description
		CHARACTER_GUMMY_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_GUMMY_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_VIOLET_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Violet",																	// name
		"Blocky Violet",												// description
		CHARACTER_VIOLET_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_VIOLET_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_NEIL_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Neil",																	// name
		"Blocky Neil",												// description
		CHARACTER_NEIL_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_NEIL_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_ZEEBO_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Zeebo",																	// name
		"Blocky Zeebo",												// description
		CHARACTER_ZEEBO_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_ZEEBO_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_ROBBIE_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Robbie",																	// name
		"Blocky Robbie",												// description
		CHARACTER_ROBBIE_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_ROBBIE_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_EMBER_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Ember",																	// name
		"Blocky Ember",												// description
		CHARACTER_EMBER_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_EMBER_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_DJINN_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Djinn",																	// name
		"Blocky Djinn",												// description
		CHARACTER_DJINN_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_DJINN_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_SCORCH_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Scorch",																	// name
		"Blocky Scorch",												// description
		CHARACTER_SCORCH_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_SCORCH_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_MAKO_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Mako",																	// name
		"Blocky Mako",												// description
		CHARACTER_MAKO_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_MAKO_PRODUCT_ID, .99)							// purchase type
	);
    public static EquippableVG CHARACTER_HARTLEY_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Hartley",																	// name
		"Blocky Hartley",												// description
		CHARACTER_HARTLEY_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_HARTLEY_PRODUCT_ID, .99)							// purchase type
	);
    /// <summary>
    /// The last character good. It is also the last character entry in GetGoods and
    /// CHARACTERS_CATEGORY, and all three lists follow the declaration order of the item id
    /// constants.
    /// </summary>
    public static EquippableVG CHARACTER_KAIMANA_GOOD = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"#Kaimana",																	// name
		"Blocky Kaimana",												// description
		CHARACTER_KAIMANA_ITEM_ID,											// item id
		new PurchaseWithMarket(CHARACTER_KAIMANA_PRODUCT_ID, .99)							// purchase type
	);
	
    // Collections
	public static EquippableVG COLLECTION_SET_JUNGLE = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"Jungle Set",																	// name
		"Blocky Jungle Set",												// description
		COLLECTION_SET_JUNGLE_ITEM_ID,											// item id
		new PurchaseWithMarket(COLLECTION_SET_JUNGLE_PRODUCT_ID, 1.99)							// purchase type
	);
    /// <summary>
    /// All six sets share the category equipping model and COLLECTION_SET_CATEGORY. At most one set
    /// is equipped at a time, and that choice is independent of which character is equipped. Unlike
    /// the characters, set names have no "#" prefix.
    /// </summary>
    public static EquippableVG COLLECTION_SET_SNOW = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"Snow Set",																	// name
		"Blocky Snow Set",												// description
		COLLECTION_SET_SNOW_ITEM_ID,											// item id
		new PurchaseWithMarket(COLLECTION_SET_SNOW_PRODUCT_ID, 1.99)							// purchase type
	);
    public static EquippableVG COLLECTION_SET_CANDY = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"Candy Set",																	// name
		"Blocky Candy Set",												// description
		COLLECTION_SET_CANDY_ITEM_ID,											// item id
		new PurchaseWithMarket(COLLECTION_SET_CANDY_PRODUCT_ID, 1.99)							// purchase type
	);
    public static EquippableVG COLLECTION_SET_SPACE = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"Space Set",																	// name
		"Blocky Space Set",												// description
		COLLECTION_SET_SPACE_ITEM_ID,											// item id
		new PurchaseWithMarket(COLLECTION_SET_SPACE_PRODUCT_ID, 1.99)							// purchase type
	);
    /// <summary>
    /// Like every set, bought through the market at 1.99 using its bbase_ product id.
    /// </summary>
    public static EquippableVG COLLECTION_SET_VOLCANIC = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"Volcanic Set",																	// name
		"Blocky Volcanic Set",												// description
		COLLECTION_SET_VOLCANIC_ITEM_ID,											// item id
		new PurchaseWithMarket(COLLECTION_SET_VOLCANIC_PRODUCT_ID, 1.99)							// purchase type
	);
    /// <summary>
    /// The last set. Its item id is the last one listed in COLLECTION_SET_CATEGORY, and the good
    /// appears in GetGoods right before the bats.
    /// </summary>
    public static EquippableVG COLLECTION_SET_BEACH = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"Beach Set",																	// name
		"Blocky Beach Set",												// description
		COLLECTION_SET_BEACH_ITEM_ID,											// item id
		new PurchaseWithMarket(COLLECTION_SET_BEACH_PRODUCT_ID, 1.99)							// purchase type
	);
	
    // Baseball Bats
	public static EquippableVG BASEBALL_BAT_GOLDEN = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"Golden Bat",																	// name
		"Golden Bat",												// description
		BASEBALL_BAT_GOLDEN_ITEM_ID,											// item id
		new PurchaseWithMarket(BASEBALL_BAT_GOLDEN_PRODUCT_ID, 1.99)							// purchase type
	);
    /// <summary>
    /// Bats use the same category model, and their only category is BASEBALL_BATS_CATEGORY. With
    /// two members, equipping the Freedom Bat unequips the Golden Bat and the other way round. Name
    /// and description are the same string.
    /// </summary>
    public static EquippableVG BASEBALL_BAT_FREEDOM = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,								// equipping model
		"Freedom Bat",																	// name
		"Freedom Bat",												// description
		BASEBALL_BAT_FREEDOM_ITEM_ID,											// item id
		new PurchaseWithMarket(BASEBALL_BAT_FREEDOM_PRODUCT_ID, 1.99)							// purchase type
	);

	// CATEGORIES
	public static VirtualCategory DOORS_CATEGORY = new VirtualCategory(
		"Doors",
		new List<string>(new[] {	// good item ids
			DOOR_OPEN_01_ITEM_ID
		})
	);

	/// <summary>
	/// Holds only the lifetime remove-ads good. That good is not equippable, so this category just
	/// groups it for the library.
	/// </summary>
	public static VirtualCategory ADVERTS_CATEGORY = new VirtualCategory(
		"Adverts",
		new List<string>(new[] {	// good item ids
			REMOVE_ADVERTS_01_ITEM_ID
		})
	);
	
	/// <summary>
	/// The equip group for all 49 characters. Under the category equipping model, equipping any one
	/// of them, for example character_boston, unequips whichever other character id here was
	/// equipped. A character missing from this list would not take part in that exclusion.
	/// </summary>
	public static VirtualCategory CHARACTERS_CATEGORY = new VirtualCategory(
		"Characters",
		new List<string>(new[] {	// good item ids
			CHARACTER_ROOKIE_ITEM_ID,
			CHARACTER_BALTIMORE_ITEM_ID,
			CHARACTER_BOSTON_ITEM_ID,
			CHARACTER_WINDYCITY_ITEM_ID,
			CHARACTER_CLEVELAND_ITEM_ID,
			CHARACTER_DETROIT_ITEM_ID,
			CHARACTER_HOUSTON_ITEM_ID,
			CHARACTER_KANSAS_ITEM_ID,
			CHARACTER_LOSANGELES_ITEM_ID,
			CHARACTER_MINNESOTA_ITEM_ID,
			CHARACTER_NEWYORKEES_ITEM_ID,
			CHARACTER_OAKLAND_ITEM_ID,
			CHARACTER_SEATTLE_ITEM_ID,
			CHARACTER_TAMPABAY_ITEM_ID,
			CHARACTER_TEXAS_ITEM_ID,
			CHARACTER_TORONTO_ITEM_ID,
			CHARACTER_ARIZONA_ITEM_ID,
			CHARACTER_ATLANTA_ITEM_ID,
			CHARACTER_CHICAGO_ITEM_ID,
			CHARACTER_CINCINNATI_ITEM_ID,
			CHARACTER_COLORADO_ITEM_ID,
			CHARACTER_LA_TEAM_ITEM_ID,
			CHARACTER_MIAMI_ITEM_ID,
			CHARACTER_MILWAUKEE_ITEM_ID,
			CHARACTER_NEWYORK_ITEM_ID,
			CHARACTER_PHILADELPHIA_ITEM_ID,
			CHARACTER_PITTSBURGH_ITEM_ID,
			CHARACTER_SANDIEGO_ITEM_ID,
			CHARACTER_SANFRANCISCO_ITEM_ID,
			CHARACTER_STLOUIS_ITEM_ID,
			CHARACTER_WASHINGTON_ITEM_ID,
			CHARACTER_RAGNAR_ITEM_ID,
			CHARACTER_ABOMINABLE_ITEM_ID,
			CHARACTER_KNUT_ITEM_ID,
			CHARACTER_DARWIN_ITEM_ID,
			CHARACTER_LOSTBOY_ITEM_ID,
			CHARACTER_PERCY_ITEM_ID,
			CHARACTER_GINGER_ITEM_ID,
			CHARACTER_GUMMY_ITEM_ID,
			CHARACTER_VIOLET_ITEM_ID,
			CHARACTER_NEIL_ITEM_ID,
			CHARACTER_ZEEBO_ITEM_ID,
			CHARACTER_ROBBIE_ITEM_ID,
			CHARACTER_EMBER_ITEM_ID,
			CHARACTER_DJINN_ITEM_ID,
			CHARACTER_SCORCH_ITEM_ID,
			CHARACTER_MAKO_ITEM_ID,
			CHARACTER_HARTLEY_ITEM_ID,
			CHARACTER_KAIMANA_ITEM_ID
		})
	);
	
	/// <summary>
	/// The equip group for the six collection sets, kept separate from CHARACTERS_CATEGORY so a set
	/// and a character can be equipped together.
	/// </summary>
	public static VirtualCategory COLLECTION_SET_CATEGORY = new VirtualCategory(
		"CollectionSets",
		new List<string>(new[] {	// good item ids
			COLLECTION_SET_JUNGLE_ITEM_ID,
			COLLECTION_SET_SNOW_ITEM_ID,
			COLLECTION_SET_CANDY_ITEM_ID,
			COLLECTION_SET_SPACE_ITEM_ID,
			COLLECTION_SET_VOLCANIC_ITEM_ID,
			COLLECTION_SET_BEACH_ITEM_ID
		})
	);
	
	/// <summary>
	/// The equip group for the two bats.
	/// </summary>
	public static VirtualCategory BASEBALL_BATS_CATEGORY = new VirtualCategory(
		"BaseballBats",
		new List<string>(new[] {	// good item ids
			BASEBALL_BAT_GOLDEN_ITEM_ID,
			BASEBALL_BAT_FREEDOM_ITEM_ID
		})
	);

    /// <summary>
    /// Reports the catalog version to the store library, which compares it to decide whether the
    /// asset metadata it keeps is current. Any change to the goods, currencies or categories here
    /// should come with a new number.
    /// </summary>
    public int GetVersion() {
    	return 11;
    }
    /// <summary>
    /// Returns a new array on each call, but both entries are the same shared static currency
    /// objects.
    /// </summary>
    public VirtualCurrency[] GetCurrencies() {
    	// Both currencies are listed here. Locker keys must be present, since the door good is
    	// priced in them by item id.
    	return new VirtualCurrency[]{ COINS_CURRENCY, LOCKER_KEYS_CURRENCY };
    }
    /// <summary>
    /// The library learns about goods only through this array. A good declared above but left out
    /// here can't be bought or looked up by its item id, even if a category lists it.
    /// </summary>
    public VirtualGood[] GetGoods() {
    	// 59 entries: the door, remove-ads, the 49 characters in declaration order, the six sets
    	// and the two bats. Each good field appears exactly once, and every one of them is also
    	// listed in exactly one category.
    	return new VirtualGood[]{ DOOR_OPEN_01_GOOD, REMOVE_ADVERTS_01_GOOD, CHARACTER_ROOKIE_GOOD, CHARACTER_BALTIMORE_GOOD, CHARACTER_BOSTON_GOOD, CHARACTER_WINDYCITY_GOOD, CHARACTER_CLEVELAND_GOOD, CHARACTER_DETROIT_GOOD, CHARACTER_HOUSTON_GOOD, CHARACTER_KANSAS_GOOD, CHARACTER_LOSANGELES_GOOD, CHARACTER_MINNESOTA_GOOD, CHARACTER_NEWYORKEES_GOOD, CHARACTER_OAKLAND_GOOD, CHARACTER_SEATTLE_GOOD, CHARACTER_TAMPABAY_GOOD, CHARACTER_TEXAS_GOOD, CHARACTER_TORONTO_GOOD, CHARACTER_ARIZONA_GOOD, CHARACTER_ATLANTA_GOOD, CHARACTER_CHICAGO_GOOD, CHARACTER_CINCINNATI_GOOD, CHARACTER_COLORADO_GOOD, CHARACTER_LA_TEAM_GOOD, CHARACTER_MIAMI_GOOD, CHARACTER_MILWAUKEE_GOOD, CHARACTER_NEWYORK_GOOD, CHARACTER_PHILADELPHIA_GOOD, CHARACTER_PITTSBURGH_GOOD, CHARACTER_SANDIEGO_GOOD, CHARACTER_SANFRANCISCO_GOOD, CHARACTER_STLOUIS_GOOD, CHARACTER_WASHINGTON_GOOD, CHARACTER_RAGNAR_GOOD, CHARACTER_ABOMINABLE_GOOD, CHARACTER_KNUT_GOOD, CHARACTER_DARWIN_GOOD, CHARACTER_LOSTBOY_GOOD, CHARACTER_PERCY_GOOD, CHARACTER_GINGER_GOOD, CHARACTER_GUMMY_GOOD, CHARACTER_VIOLET_GOOD, CHARACTER_NEIL_GOOD, CHARACTER_ZEEBO_GOOD, CHARACTER_ROBBIE_GOOD, CHARACTER_EMBER_GOOD, CHARACTER_DJINN_GOOD, CHARACTER_SCORCH_GOOD, CHARACTER_MAKO_GOOD, CHARACTER_HARTLEY_GOOD, CHARACTER_KAIMANA_GOOD, COLLECTION_SET_JUNGLE, COLLECTION_SET_SNOW, COLLECTION_SET_CANDY, COLLECTION_SET_SPACE, COLLECTION_SET_VOLCANIC, COLLECTION_SET_BEACH, BASEBALL_BAT_GOLDEN, BASEBALL_BAT_FREEDOM };
    }
    /// <summary>
    /// The catalog has no currency packs, so coins and locker keys can't be bought for real money
    /// through this store.
    /// </summary>
    public VirtualCurrencyPack[] GetCurrencyPacks() {
    	// An empty array rather than null, so callers can iterate it without a null check.
    	return new VirtualCurrencyPack[]{};
    }
    /// <summary>
    /// Returns all five categories. Each good in GetGoods belongs to exactly one of them, and for
    /// equippable goods that category is the group within which only one can be equipped.
    /// </summary>
    public VirtualCategory[] GetCategories() {
    	// Order here has no effect on equipping. Exclusion depends only on which category lists a
    	// good's item id.
    	return new VirtualCategory[]{ DOORS_CATEGORY, ADVERTS_CATEGORY, CHARACTERS_CATEGORY, COLLECTION_SET_CATEGORY, BASEBALL_BATS_CATEGORY };
    }
	}
}
