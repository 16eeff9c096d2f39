/*
 * Builds the enemy ship templates from the ShipsListEnemy text resource. Awake publishes the
 * instance through the static SingletoneEnemy and starts an empty list. Start fills that list by
 * parsing the resource against the ammunition/artefact and loot lists, then deactivates the
 * GameObject, while the data stays reachable through the static reference. The parser scans
 * whitespace-separated tokens one at a time: marker tokens start, copy or end a record, and every
 * other keyword writes the following token into the current record.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipListLoader : MonoBehaviour
{
    public List<ShipParams> ShipParams { get; private set; }

    void Awake()
    {
        // Set in Awake so other components can reach the loader before any Start runs.
        SingletoneEnemy = this;
        ShipParams = new List<ShipParams>();
    }
    public static ShipListLoader SingletoneEnemy;
    public TowarListLoad TowarListLoad;

    void Start()
    {
        // Needs TowarListLoad.Tovars and the player's loot list already filled; the parsed list
        // replaces the empty one made in Awake.
        ShipParams = GetShipParams(TowarListLoad.Tovars, T_Core.MySelf.TowarLootLoad.LootList);

        gameObject.SetActive(false);
    }

    public static List<ShipParams> GetShipParams(List<Tovar> tovars, List<Loot> lootList)
    {
        var lst = new List<ShipParams>();

        ShipParams sp = null;

        // Resources.Load returns null when no asset of that name exists in a Resources folder; the
        // list then stays empty.
        TextAsset textAsset = (Resources.Load("ShipsListEnemy") as TextAsset);

        if (textAsset == null)
        {
            Debug.Log("no such file");
        }

        // sp is still null here, so the block runs only when the asset loaded.
        if (textAsset != null || sp != null)
        {
            // Repeated separators yield empty tokens, which match no case and are skipped. A value
            // must follow its keyword after exactly one separator, or int.Parse gets an empty
            // string and throws.
            string[] words = textAsset.text.Split(new char[] { ' ', '\t', '\n' });
            int artInd = 0;
            bool exit = false;
            int Counter = 0;

            for (int i = 0; i < words.Length; i++)
            {
                // Value tokens are scanned too, so a value is ignored unless it happens to equal a
                // keyword.
                string word = words[i];

                {
                    switch (word)
                    {
                        // Every field keyword must come after this marker or the copy marker, or
                        // sp is null. Records get MyArrayNumber -1, -2, -3 in file order, and
                        // accuracy on us defaults to 100.
                        case "<Добавить>":
                            artInd = 0;
                            sp = new ShipParams();
                            lst.Add(sp);
                            Counter++;
                            sp.MyArrayNumber = -Counter;
                            sp._PrecissionOnUs = 100;
                            break;
                        case "ID":
                            sp.ID = words[i + 1];
                            break;
                        case "Название":
                            sp.NameLang = words[i + 1];
                            break;
                        case "Корпус":
                            // The file counts hulls from 1, so a value of 1 becomes CaseIndex 0.
                            sp.CaseIndex = int.Parse(words[i + 1]) - 1;
                            break;
                        case "Декор_корпуса":
                            sp.CaseDecor = int.Parse(words[i + 1]);
                            break;
                        case "Раскраска":
                            sp.CaseColor = int.Parse(words[i + 1]);
                            break;
                        case "Декор_нос":
                            sp.dcr_nose = int.Parse(words[i + 1]);
                            break;
                        case "Декор_борт":
                            sp.dcr_bort = int.Parse(words[i + 1]);
                            break;
                        case "Декор_аура":
                            sp.dcr_aura = int.Parse(words[i + 1]);
                            break;
                        case "Декор_вода":
                            sp.dcr_watr = int.Parse(words[i + 1]);
                            break;
                        case "Декор_шлейф":
                            sp.dcr_ptch = int.Parse(words[i + 1]);
                            break;
                        case "Меткость_по_нам":
                            sp._PrecissionOnUs = int.Parse(words[i + 1]);
                            break;
                        case "Фракция":
                            sp.Fraction = T_Core.ParseFraction(words[i + 1]);
                            break;
                        case "Герб":
                            sp.Herb = int.Parse(words[i + 1]);
                            break;
                        case "Лут":
                            // The first loot with a matching ID wins; with no match ShipLoot keeps
                            // its previous value, null for a new record or inherited for a copy.
                            for (int j = 0; j < lootList.Count; j++)
                            {
                                if (lootList[j].ID == words[i + 1])
                                {
                                    sp.ShipLoot = lootList[j];
                                    break;
                                }
                            }
                            break;
                        case "Скорость":
                            sp.Base_Speed = int.Parse(words[i + 1]);
                            break;
                        case "Скорость_открытия_парусов":
                            sp.Base_Parus_Open = int.Parse(words[i + 1]);
                            break;
                        case "Маневренность":
                            sp.Base_Maneur = int.Parse(words[i + 1]);
                            break;
                        case "Перезаряд":
                            sp.Base_Reload = int.Parse(words[i + 1]);
                            break;
                        case "Меткость_ИИ":
                            sp.Base_Precission = int.Parse(words[i + 1]);
                            break;
                        case "Ширина_зоны_атаки_ИИ":
                            sp.Base_Width = int.Parse(words[i + 1]);
                            break;
                        case "Опыт_и_известность":
                            sp.XP_and_POP = int.Parse(words[i + 1]);
                            break;
                        case "Количество_выстрелов":
                            sp.Base_Shoot_count = int.Parse(words[i + 1]);
                            break;
                        case "Абордаж_урон":
                            // Reads two values: the minimum, then the maximum.
                            sp.Base_Abord_min = int.Parse(words[i + 1]);
                            sp.Base_Abord_max = int.Parse(words[i + 2]);
                            break;
                        case "Абордаж_перезаряд":
                            sp.Base_Abord_rel = int.Parse(words[i + 1]);
                            break;
                        case "Дальность":
                            sp.Base_Range = int.Parse(words[i + 1]);
                            break;
                        case "Броня_корпус":
                            sp.Base_DefCase = int.Parse(words[i + 1]);
                            break;
                        case "Броня_команда":
                            sp.Base_DefTeam = int.Parse(words[i + 1]);
                            break;
                        case "Броня_парус":
                            sp.Base_DefParu = int.Parse(words[i + 1]);
                            break;
                        case "Корпус_HP":
                            sp.Base_MaxHP_Case = int.Parse(words[i + 1]);
                            break;
                        case "Парус_HP":
                            sp.Base_MaxHP_Paru = int.Parse(words[i + 1]);
                            break;
                        case "Команда_HP":
                            sp.Base_MaxHP_Team = int.Parse(words[i + 1]);
                            break;
                        case "Артефакт":
                            // At most four artefacts are kept per record; an ID with no matching
                            // Tovar does not use up a slot.
                            if (artInd == 4) break;
                            for (int j = 0; j < tovars.Count; j++)
                            {
                                if (tovars[j]._ID == words[i + 1])
                                {
                                    sp.ArtefactOnBoard[artInd] = tovars[j];
                                    artInd++;
                                    break;
                                }
                            }
                            break;
                        case "Ядра_корпус":
                            // Each ammunition type takes the first Tovar whose _ID matches and is
                            // left unchanged when none does.
                            for (int j = 0; j < tovars.Count; j++)
                            {
                                if (tovars[j]._ID == words[i + 1])
                                {
                                    sp.Amunition_case = tovars[j];
                                    break;
                                }
                            }
                            break;
                        case "Ядра_парус":
                            for (int j = 0; j < tovars.Count; j++)
                            {
                                if (tovars[j]._ID == words[i + 1])
                                {
                                    sp.Amunition_paru = tovars[j];
                                    break;
                                }
                            }
                            break;
                        case "Ядра_команда":
                            for (int j = 0; j < tovars.Count; j++)
                            {
                                if (tovars[j]._ID == words[i + 1])
                                {
                                    sp.Amunition_team = tovars[j];
                                    break;
                                }
                            }
                            break;

                        case "<Копировать_предыдущий>":
                            artInd = 0;
                            // The copy keeps all of the previous record's stats, ammunition, loot
                            // and accuracy but empties its own artefact slots, which Copy gave it
                            // as a separate array, so the original's artefacts stay untouched.
                            sp = sp.Copy();
                            lst.Add(sp);
                            sp.ArtefactOnBoard[0] = null;
                            sp.ArtefactOnBoard[1] = null;
                            sp.ArtefactOnBoard[2] = null;
                            sp.ArtefactOnBoard[3] = null;
                            Counter++;
                            sp.MyArrayNumber = -Counter;
                            break;

                        case "<Конец_файла>":
                            // Tokens after the end marker are never read.
                            exit = true;
                            break;
                    }
                }
                if (exit) break;
            }
        }

        return lst;
    }
}
