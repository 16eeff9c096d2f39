/*
 * Repair service for the player's ship. The price is the missing hull HP plus the missing sail HP,
 * times the repair price multiplier, times difficulty, times the slider percentage.
 * ProgerssbarChanging shows that price and stores it in RepairPrice. Repair_Act_Btn restores HP by
 * the same percentage, writes the new HP to the profile, and charges only if HP actually changed.
 * The static singletone points to the instance that ran Awake last.
 */
using UnityEngine;
using UnityEngine.UI;

public class Services_Repair : MonoBehaviour {
    public static Services_Repair singletone;

    public GameObject Repair_Prem;
    public GameObject Repair;

    public Text Pricing_Perc;
    public Text Pricing_Piastr;

    public int_z RepairPrice { get; private set; }

    public Slider RepairVal;


    /// <summary>
    /// A difficulty setting of 0 is treated as 0.5, so the price never drops to zero through this
    /// factor.
    /// </summary>
    private float GetDifficulty() {
        float difficulty = SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty;

        if(difficulty == 0) {
            difficulty = 0.5f;
        }

        return difficulty;
    }

    /// <summary>
    /// Example: 200 hull and 100 sail HP missing, multiplier 2, difficulty 1, slider 50 gives 300 *
    /// 2 * 1 * 0.5 = 300 piastres.
    /// </summary>
    public void ProgerssbarChanging() {
        if(T_Core.MyShip != null) {
            var _caseHp = T_Core.MyShip.case_HP.Get();
            var _sailsHp = T_Core.MyShip.parus_HP.Get();

            var _caseHp_max = T_Core.MyShip.Max_HP_case.Get();
            var _sailsHp_max = T_Core.MyShip.Max_HP_parus.Get();

            float currentMoney = 0;
            if(_caseHp < _caseHp_max) {
                currentMoney = (float)(_caseHp_max - _caseHp);
            }
            if(_sailsHp < _sailsHp_max) {
                currentMoney += (float)(_sailsHp_max - _sailsHp);
            }
            currentMoney *= AdvCnfg.MulPriceRepair * GetDifficulty();

            currentMoney *= 0.01f * RepairVal.value;
            int resultCurMoney = Mathf.RoundToInt(currentMoney);

            // The displayed and stored price is at least 1, even when the rounded cost is 0.
            if(resultCurMoney == 0) {
                resultCurMoney = 1;
            }

            Pricing_Perc.text = RepairVal.value.ToString() + "%";
            Pricing_Piastr.text = resultCurMoney.ToString();

            if(SavesManager.Profile.IsEnoughPiastres(Mathf.RoundToInt(currentMoney), false)) {
                // Normal label colour when affordable, red otherwise.
                Pricing_Piastr.color = new Color32(255, 208, 137, 255);
            } else
                Pricing_Piastr.color = Color.red;
            // Hides the repair panel once hull and sails together are at full HP.
            if(_caseHp + _sailsHp >= _caseHp_max + _sailsHp_max)
                NEW_UI_aditional.singletne.UI_RepairServ.SetActive(false);

            RepairPrice = new int_z(resultCurMoney);
        }
    }

    /// <summary>
    /// Recomputes the price the same way ProgerssbarChanging does, so the charge matches what the
    /// label shows for the same slider value.
    /// </summary>
    public void Repair_Act_Btn() {
        var _caseHp = T_Core.MyShip.case_HP.Get();
        var _sailsHp = T_Core.MyShip.parus_HP.Get();

        var _caseHp_max = T_Core.MyShip.Max_HP_case.Get();
        var _sailsHp_max = T_Core.MyShip.Max_HP_parus.Get();

        float currentMoney = 0;
        if(_caseHp < _caseHp_max) {
            currentMoney = (float)(_caseHp_max - _caseHp);
        }

        if(_sailsHp < _sailsHp_max) {
            currentMoney += (float)(_sailsHp_max - _sailsHp);
        }
        currentMoney *= AdvCnfg.MulPriceRepair * GetDifficulty();

        currentMoney *= 0.01f * RepairVal.value;
        int resultCurMoney = Mathf.RoundToInt(currentMoney);

        if(resultCurMoney == 0) {
            resultCurMoney = 1;
        }

        if(SavesManager.Profile.IsEnoughPiastres(resultCurMoney, true)) {
            if(_caseHp < _caseHp_max) {
                // Restores the slider's share of the missing HP, e.g. 200 missing at 50% adds 100.
                T_Core.MyShip.case_HP += Mathf.RoundToInt(((float)(_caseHp_max - _caseHp)) * 0.01f * RepairVal.value);
            }
            if(_sailsHp < _sailsHp_max) {
                T_Core.MyShip.parus_HP += Mathf.RoundToInt(((float)(_sailsHp_max - _sailsHp)) * 0.01f * RepairVal.value);
            }

            // CaseIndex is used 1-based, so 1 maps to the first entry of the profile HP arrays.
            SavesManager.Profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.case_HP;
            SavesManager.Profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.parus_HP;

            // No charge when rounding restored nothing, e.g. 1 missing HP at 40% rounds to 0.
            if(_caseHp != T_Core.MyShip.case_HP.Get() || _sailsHp != T_Core.MyShip.parus_HP.Get()) {
                SavesManager.Profile.ChangePiastres(-resultCurMoney, true, false);
                Analytics.singletone.EventPiastrOut("OnRepairShip", resultCurMoney.ToString());
                ConfigPanel.CalculateShipParametrs(true, true);

                // Refreshes the labels and RepairPrice for the damage that is still left.
                ProgerssbarChanging();
                T_Core.MyShip.RefreshShipDamageView();
            }
        }


    }

    public void Repair_PREM_Act_Btn() {
        var _caseHp = T_Core.MyShip.case_HP.Get();
        var _sailsHp = T_Core.MyShip.parus_HP.Get();

        var _caseHp_max = T_Core.MyShip.Max_HP_case.Get();
        var _sailsHp_max = T_Core.MyShip.Max_HP_parus.Get();

        float currentMoney = 0;
        if(_caseHp < _caseHp_max) {
            currentMoney = (float)(_caseHp_max - _caseHp);
        }
        if(_sailsHp < _sailsHp_max) {
            currentMoney += (float)(_sailsHp_max - _sailsHp);
        }
        currentMoney *= AdvCnfg.MulPriceRepair * GetDifficulty();
        currentMoney *= 0.01f * RepairVal.value;
    }

    /// <summary>
    /// Each new instance overwrites the static reference.
    /// </summary>
    void Awake() {
        singletone = this;
    }
}
