using static Events;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Класс CommanDescription 
/// используется для описания исполняемых команд при загрузке события
/// Параметры для команд хранятся внутри класса
/// Возможно делать такие команды, которые выполняются один раз после загрузки епизода, перед загрузкой первой сцены
/// </summary>
[System.Serializable]
public class CMD
{
    /// <summary>
    /// cmd exposes this as an int.
    /// </summary>
    public CommandTypes type;
    public bool IF;
    public bool WAIT;
    public bool DO;
    public string param_strLOC;
    public TasksForLandQuests landTasks;
    public WaterMultiPhase waterMultiPhase;

    public int cmd
    {
        get
        {
            return (int)type;
        }
    }

    //можно проверить проходит ли команда через if (по умолчанию сразу false)
    public bool PassThisIF { get; set; }

    //ТУТ КОРОЧЕ ОПИСАНИЕ КАКИЕ ПАРАМЕРТЫ ГДЕ ЛЕЖАТ, ПРИХОДИТСЯ ВЫРУЧАТЬ КОГДА К ЭТОМУ ВОЗВРАЩАЕШЬСЯ БЕЗ ОТВЛЕЧЕНИЯ))))
    /// <parameters>
    ///  param_str.
    ///  param_searchable_grid - object_name -  имя запрашиваемого объекта
    ///  param_portrait_set - portrait_name - имя портрета
    ///  param_NAME_LocationFrom_AcsessTo - NameLocation - Код локации с которой получеам доступ
    ///  param_NAME_LocationFrom_AcsessFrom - NameLocation - Код локации к которой получеам доступ
    ///  param_string_answer - answer - Текст ответа
    ///  param_string_load - string - имя сцены для загрузки
    ///  param_DOC_code_result - string - Что выполняет команда
    ///  param_DOC_code_set - string - Код выполняемой команды
    ///  param_DOC_code_accept - string - Код команды если ответ ДА
    ///  param_DOC_code_refuse - string - Код команды если ответ НЕТ
    ///  param_DOC_code_text - string - Текст для сообщенич
    ///  param_DOC_code_windowName - string - Имя окна
    ///  param_DOC_code_controlName - string - Имя компонента
    ///  param_DOC_code_in_where - string - Имя локации содержащей искомый объект
    ///  param_DOC_code_in_searchable - string - Имя искомоого объекта
    ///  param_DOC_code_in_from - string - Имя локации которую следует открыть и запустить содержащйи искомый обьект
    ///  param_DOC_code_location_name - string - Имя локации для перехода
    ///  param_DOC_code_spawn_from - string - Имя локации для спавна
    ///  param_DOC_code_spawn_what - int - Код юнита
    ///  param_DOC_HP - string - Опиание в режиме ХП
    ///  param_DOC_DUEL - string - Описание в режиме ДУЭЛИ
    ///  param_DOC_CARACK - string - Описание в режиме ПОДЖИГА
    ///  param_DOC_ARRCOORDINATES - string - Описание в режиме АбордаРасстоянием
    ///  param_DOC_DOUBLESHIP - string - Описание в режиме СДВОЕННОГО
    ///  param_DOC_BERSERK - string - Описание в режиме ИНТЕНСИВА
    ///  param_DOC_ISLAND - string - Описание в режиме ИГРЫ НА ОСТРОВЕ
    ///  param_ship
    ///  param_loot
    ///  param_tovar
    ///  param_string_PanelHelp
    ///  param_int_create_location_level
    /// </parameters>

    //Массивы основных параметров
    public List<string> param_str = new List<string>();
    /// <summary>
    /// Each value type has its own list; the parameters note above gives which index holds what.
    /// </summary>
    public List<float> param_flo = new List<float>();
    public List<Vector3> param_vec3 = new List<Vector3>();
    public List<bool> param_bool = new List<bool>();
    public List<int> param_int = new List<int>();
    public List<int> param_int_extra1 = new List<int>();

    //Доп параметры для корабля
    public List<string> param_ship_ids = new List<string>();
    /// <summary>
    /// Not serialized: of the ship parameters only param_ship_ids is stored with the command.
    /// </summary>
    [NonSerialized]
    private List<ShipParams> _param_ship = new List<ShipParams>();
    public List<ShipParams> param_ship
    {
        get
        {
            return _param_ship;
        }
        set
        {
            _param_ship = value;
        }
    }

    //Доп параметры для ящиков
    public List<string> param_loot_ids = new List<string>();
    /// <summary>
    /// Not serialized either; only param_loot_ids is stored.
    /// </summary>
    [NonSerialized]
    private List<Loot> _param_loot = new List<Loot>();
    public List<Loot> param_loot
    {
        get
        {
            return _param_loot;
        }
        set
        {
            _param_loot = value;
        }
    }

    //Доп параметры для товара
    public List<string> param_tovar_ids = new List<string>();
    /// <summary>
    /// Not serialized either; only param_tovar_ids is stored.
    /// </summary>
    [NonSerialized]
    private List<Tovar> _param_tovar = new List<Tovar>();
    public List<Tovar> param_tovar
    {
        get
        {
            return _param_tovar;
        }
        set
        {
            _param_tovar = value;
        }
    }
    //Доп параметры для событий
    public List<string> param_event_ids = new List<string>();
    /// <summary>
    /// Not serialized either; only param_event_ids is stored.
    /// </summary>
    [NonSerialized]
    private List<NewEvent> _param_event = new List<NewEvent>();
    public List<NewEvent> param_event
    {
        get
        {
            return _param_event;
        }
        set
        {
            _param_event = value;
        }
    }
    public List<OptionsForTask> multiChoice = new List<OptionsForTask>();


    //объекты для движка 
    /// <visualComponent>
    /// Графический компонент показывающий на карте местоположение
    /// </visualComponent>
    public GameObject visualComponent { get; set; }

    //объекты для движка 
    /// <microLocation>
    //  Локация где должен появиться указатель игрока
    /// </microLocation>
    public GameObject microLocation { get; set; }

    //запомним имя последнего локального города
    public string lastTownShown = string.Empty;
    //timecount последнего сейва (чтобы не сейвить в одно и тоже время если есть ошибка и одна команда лопается несколько раз)
    public int_z param_int_save = -1;
    //timecount последнего запроса квестов (чтобы не сейвить счетчик кол-ва)
    public int_z param_journ_save = -1;

    public List<bool> param_reward_repair = new List<bool>();
    public List<bool> param_reward_recruitment = new List<bool>();
}


/// <summary>
/// Класс содержит описание одного елемента скрипта в событии.
/// </summary>
[System.Serializable]
public class NewEvent
{
    public string ID;
    public string NAME;
    public bool IS_LEGEND;
    public int_z ENABLE = new int_z(); // может быть любым, 0 - false всё остальное true
    //Если ответ переходит к InTo, то устанавливиается флаг если ответ не ИСТИНА
    public bool Answer_FORVARD { get; set; }
    //Если ответ переходит к InTo, то устанавливиается флаг если ответ НЕ ЛОЖЬ
    public bool Answer_BACK { get; set; }
    //Если не 0 то - На сколько дней блокировать событие - при проигрывании события
    public int_z DaysTo_Block { get; set; }
    //Если не 0 то - На сколько дней разблокировать событие - при проигрывании события
    public int_z DaysTo_Unblock { get; set; }
    //Cсылка на индекс сохранения в SaveEvent - если есть
    public int SaveIndex = -1;

    /// <summary>
    /// Если тру, то квест появится в журнале
    /// </summary>
    public bool NewQwestInJournal { get; set; }
    public bool HAVE_QWEST;

    public int_z EXE { get; set; }
    public int debug_EXE { get; set; }

    /// <summary>
    /// Starts at -1 from the constructor, unlike the other numbers here.
    /// </summary>
    public int SET_EXE { get; set; }

    //ЭТО ПОЛЕ ХРАНИТ ССЫЛКУ НА ЗАГРУЖЕННУЮ ЛОКАЦИЮ КВЕСТА
    public GameObject loadedLocation { get; set; }

    public bool ShowOnMap { get; set; }

    public List<CMD> SCR = new List<CMD>();

    /// <summary>
    /// These are the only non-default starting values. The other flags start false.
    /// </summary>
    public NewEvent()
    {
        SET_EXE = -1;
        ShowOnMap = true;
    }
}

/// <summary>
/// Класс содержит описание вариантов  на выборы в задании
/// </summary>
[System.Serializable]
public class OptionsForTask
{
    public List<TaskCondition> conditions = new List<TaskCondition>();
    /// <summary>
    /// Empty string by default, not null.
    /// </summary>
    public string nextQuest = string.Empty;
    public int nextStepInLandQuest = 0;
}
/// <summary>
/// Класс содержит описание задания выдаваемого игроку
/// </summary>
[System.Serializable]
public class TasksForLandQuests
{
    public List<LandTaskCondition> conditions = new List<LandTaskCondition>();
    /// <summary>
    /// Empty string by default, not null.
    /// </summary>
    public string nextQuest = string.Empty;
    public int lvlOfLandGameplay = 0;
}
/// <summary>
/// Класс описывает выполняемое в задании условие
/// </summary>
[System.Serializable]
public class TaskCondition
{
    public TaskTypes type;
    public List<int> paramsInt = new List<int>();
    public List<string> paramsString = new List<string>();
    public int valueCount = 0;
    public int counterForTask = 0;
    /// <summary>
    /// Defaults to the text "0", not to an empty string.
    /// </summary>
    public string valueName = "0";
}
/// <summary>
/// Класс описывает условие задания на суше
/// </summary>
[System.Serializable]
public class LandTaskCondition
{
    public LandTaskTypes type;
    public List<int> intParams = new List<int>();
    public List<float> floatParams = new List<float>();
    public List<string> stringParams = new List<string>();
    public List<bool> boolParams = new List<bool>();
    public int valueCount = 0;
    public int counterForTask = 0;
    public int nextTask;
    /// <summary>
    /// Defaults to the text "0", not to an empty string.
    /// </summary>
    public string valueName = "0";
    public List<OptionsForTask> options = new List<OptionsForTask>();
    public EnemiesRanks enemyRank;
}
[System.Serializable]
public class WaterMultiPhase
{
    public List<WaterFightTasks> tasks = new List<WaterFightTasks>();
    /// <summary>
    /// Unity's own serializer skips Dictionary fields, so statistics may not be stored with the
    /// rest of this class.
    /// </summary>
    public Dictionary<WaterFightCondiotonType, int> statistics = new Dictionary<WaterFightCondiotonType, int>();
    public string nextQuest = string.Empty;
    public int stepNumber = 0;

    /// <summary>
    /// Resets progress only and keeps the tasks list. statistics is left with no keys, so reading a
    /// key by index throws until FillEmptyStatistics runs.
    /// </summary>
    public void ClearTasks()
    {
        stepNumber = 0;
        statistics.Clear();
        nextQuest = string.Empty;
    }
    /// <summary>
    /// Clears first because Add throws on a key that is already present. All three counters start
    /// at 0.
    /// </summary>
    public void FillEmptyStatistics()
    {
        statistics.Clear();
        statistics.Add(WaterFightCondiotonType.ShipsDestroid, 0);
        statistics.Add(WaterFightCondiotonType.ShotsMade, 0);
        statistics.Add(WaterFightCondiotonType.WaitForSec, 0);
    }
}
/// <summary>
/// Класс описывает задания выполняемые по ходу на воде.
/// </summary>
[System.Serializable]
public class WaterFightTasks
{
    public List<int> paramInt = new List<int>();
    public List<string> paramString = new List<string>();
    public List<float> paramFloat = new List<float>();
    public List<bool> paramBool = new List<bool>();
    public List<WaterFightOption> options = new List<WaterFightOption>();
    public WaterFightTasksType type;
    public ShipParams shipParams;
    public int nextStep;
}
/// <summary>
/// Варианты развитя событий на воде.
/// </summary>
[System.Serializable]
public class WaterFightOption
{
    public List<WaterFightCondition> conditions = new List<WaterFightCondition>();
    public int nextStep;
    public string nextQuest;
}
[System.Serializable]
public class WaterFightCondition
{
    public WaterFightCondiotonType conditionType;
    public int value;
}
