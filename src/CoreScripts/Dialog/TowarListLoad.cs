/*
 * Reads the "ItemsList" text resource into a list of Tovar item records and exposes well-known
 * items through static fields. Each line is one attribute row: its first tab-separated cell names
 * the attribute and every further cell belongs to one item, by column. The "ID" row creates the
 * items, and later rows fill their fields by column position. After all rows are read, the by-name
 * item prices are linked to the matching Tovar objects. Awake keeps the list on the component and
 * publishes the component as singletone, and GetTypeByID searches that list.
 */
using System.Collections.Generic;
using UnityEngine;
using static AWE_global;
using static H_Core;

public class TowarListLoad : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake. An item's position in this list equals its _SysIndex, which is its column
    /// in the ID row minus one.
    /// </summary>
    public List<Tovar> Tovars { get; private set; }

    public const string ID_OFFICER_SAIL = "Off_P_1";
    public const string ID_Canon = "Cannons02";
    public const string ID_Canon_prk = "Canon_prk_2";
    /// <summary>
    /// ID_Xp_point and ID_skill_point are matched against item IDs in the "Тип" row to fill
    /// XP_pointTowar and Skill_pointTowar.
    /// </summary>
    public const string ID_Xp_point = "Xp_point";
    public const string ID_skill_point = "skill_point";

    /// <summary>
    /// These statics are filled while the "Тип" row is parsed, by matching an item's ID or by its
    /// order among items of one type. Any that no item matches stay null.
    /// </summary>
    public static Tovar XP_pointTowar;
    public static Tovar I_was_Here;
    public static Tovar Skill_pointTowar;
    public static Tovar Rum;
    public static Tovar Free_ammo_pirates;
    public static Tovar FreeAmmoKnippel;
    public static Tovar Free_ammo_dominion;
    public static Tovar LeviatansClaw;
    public static Tovar Oscar;
    /// <summary>
    /// Rank slots 1 to 5 for each crew type. Slot 1 takes the first item of that type in column
    /// order, slot 2 the next, and so on. Items beyond the fifth get only their type.
    /// </summary>
    public static Tovar TEAM_rank_A1;
    public static Tovar TEAM_rank_P1;
    public static Tovar TEAM_rank_C1;
    public static Tovar TEAM_rank_Wund1;
    public static Tovar TEAM_rank_A2;
    public static Tovar TEAM_rank_P2;
    public static Tovar TEAM_rank_C2;
    public static Tovar TEAM_rank_Wund2;

    public static Tovar TEAM_rank_A3;
    public static Tovar TEAM_rank_P3;
    public static Tovar TEAM_rank_C3;
    public static Tovar TEAM_rank_Wund3;

    public static Tovar TEAM_rank_A4;
    public static Tovar TEAM_rank_P4;
    public static Tovar TEAM_rank_C4;
    public static Tovar TEAM_rank_Wund4;

    public static Tovar TEAM_rank_A5;
    public static Tovar TEAM_rank_P5;
    public static Tovar TEAM_rank_C5;
    public static Tovar TEAM_rank_Wund5;

    /// <summary>
    /// The first item, in column order, whose type token is "пистолеты".
    /// </summary>
    public static Tovar FirstGunInList;

    /// <summary>
    /// Set in Awake after Tovars, so code that reaches the list through singletone sees it already
    /// filled. If several components awake, the last one is kept.
    /// </summary>
    public static TowarListLoad singletone;

    private void Awake()
    {
        // GetTovars builds a new list on every call. The static item fields are only filled while
        // they are null and nothing here clears them, so a second call leaves them pointing at the
        // first call's objects.
        Tovars = GetTovars();
        singletone = this;
    }

    /// <summary>
    /// Parses the item table row by row into a fresh list and returns it. This is static, so it can
    /// run without a component instance.
    /// </summary>
    public static List<Tovar> GetTovars()
    {
        List<Tovar> tovs = new List<Tovar>();
        // Runs before any row is parsed. The float rows below rely on rep_it and rep_on, which
        // come from the static usings.
        GetReplaceChar();
        // Reused scratch reference: it holds the item being created in the ID row and the item
        // being priced in the "Цена_товар" row.
        Tovar tov_here = null;
        string[] Text_array = H_LoadText.LoadTextToArray("ItemsList", false);

        for (int i = 0; i < Text_array.Length; i++)
        {
            // Every comma in the line becomes a dot before splitting, so decimal commas reach the
            // float parsers as dots. Text cells such as descriptions and sale periods are changed
            // too.
            Text_array[i] = Text_array[i].Replace(',', '.');
            // words[0] is the row key and words[u] belongs to item u-1. For example,
            // "Вес\t1.5\t\t2" gives item 0 a mass of 150, leaves item 1 untouched and gives item 2
            // a mass of 200.
            string[] words = Text_array[i].Split('\t');

            // There is no default case, so blank lines and unknown keys are skipped. Every other
            // row indexes tovs[u - 1], so the ID row must come first. A row with more cells than
            // items throws ArgumentOutOfRangeException.
            switch (words[0])
            {
                case "ID":
                    for (int u = 1; u < words.Length; u++)
                    {
                        // One item per ID column, with neutral defaults. Fields not set here keep
                        // whatever Tovar itself starts with.
                        tov_here = new Tovar();
                        tovs.Add(tov_here);
                        tov_here._ID = words[u];

                        tov_here._Mass = 0;
                        tov_here._PerkSlotCategory = 0;

                        // Equals the item's list index only while there is a single ID row. A
                        // second ID row appends more items but restarts u at 1.
                        tov_here._SysIndex = u - 1; // для упрощения чтения

                        tov_here._Desc = "";
                        tov_here._Price = new int_z(0);
                        tov_here._Price_SELL = new int_z(0);
                        tov_here._IconID = -1;
                        tov_here._CantThrowAway = false;
                        tov_here._LostOnDefeat = false;
                        tov_here._LostOnDefeatPrem = false;
                    }
                    break;
                case "Описание":
                    // Empty cells are skipped throughout, so an item without a value keeps its
                    // default, here an empty description.
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._Desc = words[u]; }
                    break;
                case "Нельзя_выбросить":
                    // Any non-empty cell, whatever its text, sets the flag. The file has no way to
                    // turn these flags back off.
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._CantThrowAway = true; }
                    break;
                case "Теряется_если_проиграли":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._LostOnDefeat = true; }
                    break;
                case "Теряется_если_проиграли_прем":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._LostOnDefeatPrem = true; }
                    break;
                case "Иконка":
                    // A cell holding a whole number is taken as a numeric icon id. Any other text
                    // is treated as a texture name, optionally followed by '|' and more text that
                    // is ignored.
                    for (int u = 1; u < words.Length; u++)
                        if (words[u].Length > 0 && !int.TryParse(words[u], out tovs[u - 1]._IconID))
                        {
                            // A failed int.TryParse writes 0 to its out argument, so items with a
                            // file-name icon end up with _IconID 0, not -1.
                            string[] split = words[u].Split('|');
                            string main = string.Empty;
                            if (split.Length > 0) main = split[0];

                            tovs[u - 1]._IconID_filename = main;

                            // The search runs after this item's own file name is set, so it always
                            // finds a match. GetIconHere becomes the earliest item in list order
                            // that shares the name, or the item itself.
                            foreach (Tovar item in tovs) //поиск такого как и есть
                                if (item._IconID_filename == main)
                                {
                                    tovs[u - 1].GetIconHere = item;
                                    break;
                                }
                            if (tovs[u - 1].GetIconHere != null)
                            {
                                // Resources.Load returns null when nothing exists at
                                // "Items/<name>", and reading width would then throw. Each item
                                // loads its own texture, even when it shares a name with an
                                // earlier item.
                                Texture2D txt = Resources.Load<Texture2D>("Items/" + main);
                                int w = txt.width;
                                int h = txt.height;

                                // The sprite covers the whole texture and has its pivot at the
                                // centre.
                                tovs[u - 1].spriteIcon = Sprite.Create(txt, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
                            }
                        }
                    break;
                case "Опытность":
                    // int.Parse accepts only whole-number text. Because commas were already turned
                    // into dots, a cell such as "1,5" reaches it as "1.5" and throws
                    // FormatException. This holds for every integer row below.
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._TeamXP = int.Parse(words[u]); }
                    break;
                case "Требуемая_эффективность_парус":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._ReqEffect_pars = int.Parse(words[u]); }
                    break;
                case "Требуемая_эффективность_корпус":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._ReqEffect_case = int.Parse(words[u]); }
                    break;
                case "Вес":
                    // Mass is stored in hundredths as an integer. For example, "1.25" becomes 125
                    // and "0.3" becomes 30.
                    for (int u = 1; u < words.Length; u++)
                        if (words[u].Length > 0)
                            tovs[u - 1]._Mass = Mathf.RoundToInt(
                                float.Parse(words[u].Replace(rep_it, rep_on)) * 100
                                );
                    break;
                case "Цена_купить": //Цена
                    for (int u = 1; u < words.Length; u++)
                        if (words[u].Length > 0)
                            tovs[u - 1]._Price.Set(int.Parse(words[u]));
                    break;
                case "Цена_продать": //Цена
                    for (int u = 1; u < words.Length; u++)
                        if (words[u].Length > 0)
                            tovs[u - 1]._Price_SELL.Set(int.Parse(words[u]));
                    break;
                // --------------------------------------------------------
                case "Цена_товар": //сложная
                    // Each cell holds "<item id> <count>". Every occurrence of this row appends
                    // one entry, so an item priced in two goods needs two such rows.
                    for (int u = 1; u < words.Length; u++)           //поиск     "<id>" "кол"   <-
                        if (words[u].Length > 0)
                        {
                            tov_here = tovs[u - 1];
                            // The three arrays are resized together so that index offset describes
                            // one price entry in all of them.
                            int offset = tov_here._Price_TOW.Length;
                            System.Array.Resize(ref tov_here._Price_TOW, offset + 1);
                            System.Array.Resize(ref tov_here._Price_TOW_cnt, offset + 1);
                            System.Array.Resize(ref tov_here._Price_TOW_PostEncode, offset + 1);

                            // Placeholder only. The matching Tovar is filled in by the linking
                            // loop after all rows are read.
                            tov_here._Price_TOW[offset] = null;

                            // The cell needs a space-separated count after the id, otherwise
                            // words_twoo[1] is out of range. For example, "Rum 3" stores "Rum" for
                            // linking and a count of 3.
                            string[] words_twoo = words[u].Split(' ');
                            tov_here._Price_TOW_PostEncode[offset] = words_twoo[0];
                            tov_here._Price_TOW_cnt[offset] = new int_z( int.Parse(words_twoo[1]));
                        }
                    break;
                // --------------------------------------------------------
                case "Вероятность_лута":
                    // Stored as a plain integer from the cell.
                    for (int u = 1; u < words.Length; u++)
                        if (words[u].Length > 0)
                            tovs[u - 1]._LootSearching = int.Parse(words[u]);
                    break;
                case "Тип":
                    for (int u = 1; u < words.Length; u++)
                        if (words[u].Length > 0)
                        {
                            //токен типа
                            Tovar tov = tovs[u - 1];

                            // Reset first, so a token not in the chain below leaves the item as
                            // NONE.
                            tov._Type = SlotType.NONE; //0

                            if (words[u] == "обычный")
                            {
                                tov._Type = SlotType.NONE;

                                // Special plain items are captured by exact ID. Only the first ID
                                // that matches in this chain applies.
                                if (tov._ID == "leviatans_claw") LeviatansClaw = tov;
                                else if (tov._ID == ID_skill_point) Skill_pointTowar = tov;
                                else if (tov._ID == "Oscar") Oscar = tov;
                                else if (tov._ID == "Rum") Rum = tov;
                            }
                            else if (words[u] == "паруса") tov._Type = SlotType.Parus;
                            else if (words[u] == "пистолеты")
                            {
                                tov._Type = SlotType.Guns;
                                // Only the first item of this type in column order is kept,
                                // because the field is set only while null.
                                if (FirstGunInList == null) FirstGunInList = tov;
                            }
                            else if (words[u] == "корпус") tov._Type = SlotType.Case;
                            else if (words[u] == "подзорная") tov._Type = SlotType.Zoom;
                            else if (words[u] == "артефакт") tov._Type = SlotType.Artefact;
                            else if (words[u] == "пушки") tov._Type = SlotType.Canon;
                            else if (words[u] == "ядра")
                            {
                                tov._Type = SlotType.Canonballs;
                                // Specific ammunition items are captured by exact ID. Other
                                // ammunition items only get their type.
                                if (tov._ID == "AmmoB01_free") Free_ammo_pirates = tov;
                                else if (tov._ID == "AmmoX01_free") Free_ammo_dominion = tov;
                                else if (tov._ID == "AmmoK02") FreeAmmoKnippel = tov;
                            }
                            else if (words[u] == "флаг") tov._Type = SlotType.Flag;
                            else if (words[u] == "фракция") tov._Type = SlotType.Fraction;
                            else if (words[u] == "герб") tov._Type = SlotType.Herb;
                            else if (words[u] == "команда_орудий")
                            {
                                tov._Type = SlotType.Team_Canon;
                                // Slots fill in column order. For example, with three
                                // "команда_орудий" columns the first goes to C1, the second to C2,
                                // the third to C3, and C4 and C5 stay null.
                                if (TEAM_rank_C1 == null) TEAM_rank_C1 = tov;
                                else if (TEAM_rank_C2 == null) TEAM_rank_C2 = tov;
                                else if (TEAM_rank_C3 == null) TEAM_rank_C3 = tov;
                                else if (TEAM_rank_C4 == null) TEAM_rank_C4 = tov;
                                else if (TEAM_rank_C5 == null) TEAM_rank_C5 = tov;
                            }
                            else if (words[u] == "команда_парус")
                            {
                                tov._Type = SlotType.Team_Parus;
                                if (TEAM_rank_P1 == null) TEAM_rank_P1 = tov;
                                else if (TEAM_rank_P2 == null) TEAM_rank_P2 = tov;
                                else if (TEAM_rank_P3 == null) TEAM_rank_P3 = tov;
                                else if (TEAM_rank_P4 == null) TEAM_rank_P4 = tov;
                                else if (TEAM_rank_P5 == null) TEAM_rank_P5 = tov;
                            }
                            else if (words[u] == "команда_абордаж")
                            {
                                tov._Type = SlotType.Team_Abordage;
                                if (TEAM_rank_A1 == null) TEAM_rank_A1 = tov;
                                else if (TEAM_rank_A2 == null) TEAM_rank_A2 = tov;
                                else if (TEAM_rank_A3 == null) TEAM_rank_A3 = tov;
                                else if (TEAM_rank_A4 == null) TEAM_rank_A4 = tov;
                                else if (TEAM_rank_A5 == null) TEAM_rank_A5 = tov;
                            }
                            else if (words[u] == "команда_ранен")
                            {
                                tov._Type = SlotType.Team_wunded;
                                if (TEAM_rank_Wund1 == null) TEAM_rank_Wund1 = tov;
                                else if (TEAM_rank_Wund2 == null) TEAM_rank_Wund2 = tov;
                                else if (TEAM_rank_Wund3 == null) TEAM_rank_Wund3 = tov;
                                else if (TEAM_rank_Wund4 == null) TEAM_rank_Wund4 = tov;
                                else if (TEAM_rank_Wund5 == null) TEAM_rank_Wund5 = tov;
                            }
                            else if (words[u] == "офицер_парус") tov._Type = SlotType.Officer_Parus;
                            else if (words[u] == "офицер_абордаж") tov._Type = SlotType.Officer_Abordage;
                            else if (words[u] == "офицер_орудий") tov._Type = SlotType.Officer_Canon;
                            else if (words[u] == "раскраска_корпуса") tov._Type = SlotType.Case_color;
                            else if (words[u] == "ДЕКОР_АУРА") tov._Type = SlotType.decor_aura;
                            else if (words[u] == "ДЕКОР_ВОДА") tov._Type = SlotType.decor_water;
                            else if (words[u] == "ДЕКОР_ШЛЕЙФ") tov._Type = SlotType.decor_patch;
                            else if (words[u] == "ДЕКОР_БОРТ") tov._Type = SlotType.decor_bort;
                            else if (words[u] == "ДЕКОР_НОС") tov._Type = SlotType.decor_nose;
                            else if (words[u] == "Корабль") tov._Type = SlotType.SHIP;
                            else if (words[u] == "Очки_опыта")
                            {
                                // XP-type items are captured by ID: the one with ID_Xp_point and
                                // the one with ID "iwasHere".
                                tov._Type = SlotType.XP_poin;
                                if (tov._ID == ID_Xp_point) XP_pointTowar = tov;
                                else if (tov._ID == "iwasHere") I_was_Here = tov;
                            }
                        }
                    break;
                case "Перк_слот":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._PerkSlotCategory = int.Parse(words[u]); }
                    break;

                case "Урон_корпус":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._damage_case = int.Parse(words[u].Replace(',', '.')); }
                    break;
                case "Урон_парус":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._damage_parus = int.Parse(words[u].Replace(',', '.')); }
                    break;
                case "Урон_команд":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._damage_team = int.Parse(words[u].Replace(',', '.')); }
                    break;

                case "Урон_тип":
                    for (int u = 1; u < words.Length; u++)
                        if (words[u].Length > 0)
                        {
                            //токен типа
                            if (words[u] == "яд") tovs[u - 1]._damage_TYPE = 1;
                            else if (words[u] == "ослепление") tovs[u - 1]._damage_TYPE = 2;
                            else if (words[u] == "огонь") tovs[u - 1]._damage_TYPE = 3;
                            else if (words[u] == "магия") tovs[u - 1]._damage_TYPE = 4;
                            else if (words[u] == "лечение") tovs[u - 1]._damage_TYPE = 5;
                        }
                    break;
                case "Количество_выстрелов":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._CanonsShootCount = int.Parse(words[u]); }
                    break;
                case "Абордаж_урон_мин":
                    for (int u = 1; u < words.Length; u++)
                        if (words[u].Length > 0)
                            tovs[u - 1]._AbordDamage_min = int.Parse(words[u]);
                    break;
                case "Абордаж_урон_макс":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._AbordDamage_max = int.Parse(words[u]); }
                    break;
                case "Абордаж_урон_выстрел":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._AbordDmg_shoot = int.Parse(words[u]); }
                    break;
                case "SYS_index":
                    // Sets _UnvrsalSysIndex from the file. This is separate from _SysIndex, which
                    // always comes from the column position.
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._UnvrsalSysIndex = int.Parse(words[u]); }
                    break;
                case "Расширяет_трюм":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._TrumExtension = int.Parse(words[u]); }
                    break;
                case "Корпус_HP":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._CaseHP = int.Parse(words[u]); }
                    break;
                case "Парус_HP":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._ParuHP = int.Parse(words[u]); }
                    break;
                case "Команда_HP":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._TeamHP = int.Parse(words[u]); }
                    break;
                case "Макс_команда_чел":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._TeamMAX = int.Parse(words[u]); }
                    break;
                case "Слоты_парусов":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._SlotParus = int.Parse(words[u]); }
                    break;
                case "Слоты_обшивки":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._SlotCase = int.Parse(words[u]); }
                    break;
                case "Слоты_орудий":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._SlotCanon = int.Parse(words[u]); }
                    break;
                case "Дальность":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._distance = int.Parse(words[u].Replace(',', '.')); }
                    break;
                case "Ширина_стрельбы":
                    for (int u = 1; u < words.Length; u++)
                        if (words[u].Length > 0)
                        {
                            Tovar tov = tovs[u - 1];
                            // Stored as tenths in an integer. For example, "2.5" becomes 25 and
                            // "12" becomes 120. The same scaling by 10 is used for rotate speed,
                            // aiming time, scan speed and artefact cooldown.
                            tov._ShootZone_Wide =
                                Mathf.RoundToInt(
                                    float.Parse(words[u].Replace(rep_it, rep_on))
                                    * 10);
                        }
                    break;
                case "Поворот_макс":
                    for (int u = 1; u < words.Length; u++)
                        if (words[u].Length > 0)
                        {
                            Tovar tov = tovs[u - 1];
                            tov._Rotate_limit = int.Parse(words[u]);
                        }
                    break;
                case "Поворот_скорость":
                    for (int u = 1; u < words.Length; u++)
                        if (words[u].Length > 0)
                        {
                            Tovar tov = tovs[u - 1];
                            tov._Rotate_speed = Mathf.RoundToInt(
                                float.Parse(words[u].Replace(rep_it, rep_on))
                                * 10
                                );
                        }
                    break;
                case "Меткость":
                    for (int u = 1; u < words.Length; u++)
                        if (words[u].Length > 0)
                        {
                            Tovar tov = tovs[u - 1];
                            tov._Precision = int.Parse(words[u]);
                        }
                    break;
                case "Время_прицеливания":
                    for (int u = 1; u < words.Length; u++)
                        if (words[u].Length > 0)
                        {
                            Tovar tov = tovs[u - 1];
                            tov._ShootZone_PrecisTime = Mathf.RoundToInt(
                                float.Parse(words[u].Replace(rep_it, rep_on))
                                * 10
                                );
                        }
                    break;
                case "Скорость_перезаряд":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._ReloadSpeed = int.Parse(words[u].Replace(',', '.')); }
                    break;
                case "Броня_парус":
                    for (int u = 1; u < words.Length; u++)
                        if (words[u].Length > 0) tovs[u - 1]._Def_pars = int.Parse(words[u]);
                    break;
                case "Броня_команда":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._Def_team = int.Parse(words[u]); }
                    break;
                case "Броня_корпус":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._Def_case = int.Parse(words[u]); }
                    break;
                case "Ремонт_корпс_час":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._RepairCase = int.Parse(words[u]); }
                    break;
                case "Ремонт_парус_час":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._RepairPars = int.Parse(words[u]); }
                    break;
                case "Меткость_по_нам":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._PrecissionOnUs = int.Parse(words[u]); }
                    break;
                case "Увеличение":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._Zoom = int.Parse(words[u].Replace(',', '.')); }
                    break;
                case "Скорость_сканировния":
                    for (int u = 1; u < words.Length; u++)
                        if (words[u].Length > 0)
                        {
                            Tovar tov = tovs[u - 1];
                            tov._ScanSpeed = Mathf.RoundToInt(
                                float.Parse(words[u].Replace(rep_it, rep_on))
                                * 10
                                );
                        }
                    break;
                case "Степень_сканирования":
                    for (int u = 1; u < words.Length; u++)
                        if (words[u].Length > 0)
                        {
                            Tovar tov = tovs[u - 1];
                            // Kept as the raw cell text, without parsing.
                            tov._ScanPARAMS = words[u];
                        }
                    break;
                case "Скорость":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._Speed = int.Parse(words[u].Replace(',', '.')); }
                    break;
                case "Маневренность":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._Maneur = int.Parse(words[u].Replace(',', '.')); }
                    break;
                case "Открытие_паруса":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._ParusOpening = int.Parse(words[u].Replace(',', '.')); }
                    break;
                //----- Артефакты системы ------
                case "Затрата_магии":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._ArtefEnergyCost = int.Parse(words[u]); }
                    break;
                case "Магия_запас":
                    for (int u = 1; u < words.Length; u++)
                        if (words[u].Length > 0)
                            tovs[u - 1]._ArtefMagicMax = int.Parse(words[u]);
                    break;
                case "Сила_артефакта_множитель":
                    for (int u = 1; u < words.Length; u++) { if (words[u].Length > 0) tovs[u - 1]._ArtefMagicPow = int.Parse(words[u]); }
                    break;
                case "Перезаряд_артефакта":
                    for (int u = 1; u < words.Length; u++)
                        if (words[u].Length > 0)
                            tovs[u - 1]._ArtefCulldown =
                                Mathf.RoundToInt(float.Parse(words[u].Replace(rep_it, rep_on)) * 10);
                    break;
                case "Всегда_в_продаже":
                    for (int u = 1; u < words.Length; u++)
                        if (!string.IsNullOrEmpty(words[u]))
                            tovs[u - 1]._AlwaysInStock = int.Parse(words[u]) == 1;
                    break;
                case "Продажа_в_период_(дд.мм-дд.мм)":
                    for (int u = 1; u < words.Length; u++)
                        if (!string.IsNullOrEmpty(words[u]))
                        {
                            // 01.01-14.01
                            try
                            {
                                // The cell format is dd.mm-dd.mm. For example, "25.12-07.01" sets
                                // from day 25 of month 12 till day 7 of month 1. A cell written
                                // with commas also parses, because commas became dots earlier.
                                string[] strA = words[u].Split('-');
                                string[] strA2 = strA[0].Split('.');
                                tovs[u - 1]._AlwaysInStockFromMonth = int.Parse(strA2[1]);
                                tovs[u - 1]._AlwaysInStockFromDay = int.Parse(strA2[0]);

                                strA2 = strA[1].Split('.');
                                tovs[u - 1]._AlwaysInStockTillMonth = int.Parse(strA2[1]);
                                tovs[u - 1]._AlwaysInStockTillDay = int.Parse(strA2[0]);

                                // Set only after all four numbers parse. If a later part fails,
                                // the fields assigned before the failure keep their values but
                                // this flag stays unset.
                                tovs[u - 1]._AlwaysInStockSet = true;
                            }
                            catch(System.Exception e)
                            {
                                // The error is logged and parsing continues with the next cell, so
                                // one malformed period does not stop the load.
                                Debug.LogError(e);
                            }
                        }
                    break;
                case "required_dlc":
                    for (int u = 1; u < words.Length; u++)
                        if (!string.IsNullOrEmpty(words[u]))
                            tovs[u - 1]._RequiredDLC = int.Parse(words[u]);
                    break;
                case "can_be_rewarded":
                    for (int u = 1; u < words.Length; u++)
                        if (!string.IsNullOrEmpty(words[u]))
                            tovs[u - 1]._CanBeRewarded = int.Parse(words[u]) == 1;
                    break;
            }
        }

        // связки строк с TOwar
        foreach (var tov in tovs)
        {
            // Links each stored price id to the first item in list order with the same _ID. An id
            // with no match leaves that entry null while its count stays set. Each entry is found
            // by a linear scan of the whole list.
            if (tov._Price_TOW_PostEncode.Length != 0)
            {
                for (int u1 = 0; u1 < tov._Price_TOW_PostEncode.Length; u1++)//поиск     "<id>"   <-
                {
                    for (int i = 0; i < tovs.Count; i++)
                    {
                        if (tovs[i]._ID == tov._Price_TOW_PostEncode[u1])
                        {
                            tov._Price_TOW[u1] = tovs[i]; break;
                        }
                    }
                }
            }
        }

        // The list order matches the ID row's column order.
        return tovs;
    }
    /// <summary>
    /// Returns the _SysIndex of the first item in Tovars whose _ID equals id, or -1 when none does.
    /// With a single ID row, this is also the item's index in Tovars.
    /// </summary>
    public int GetTypeByID(string id)
    {
        // Tovars is only assigned in Awake, so calling this before Awake has run throws
        // NullReferenceException.
        foreach (var item in Tovars) if (item._ID == id) return item._SysIndex;
        return -1;
    }
}
