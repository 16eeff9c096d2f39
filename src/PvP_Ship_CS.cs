/*
 * Switches a ship between camera view modes (zoom, third person, first person, boarding, captain
 * skills) by turning child objects, colliders, rigidbody physics, decoration renderers and
 * particle emission on or off, and by moving the detailed hull between two parents. SetShipView
 * first resets shared layers and the wind indicator, then branches on the view type and finally
 * applies camera and preview adjustments. For the player's own ship (is_Me) it also drives shared
 * UI and camera state through NewControlling.singletone and H_camera.CurCamera. The remaining
 * methods handle particle effects: ClearPFX_caller clears a Decor_PTCH particle system after a
 * short delay, and SetArtefactPFX_ON/OFF start and stop artefact effects, recording each slot's
 * state in Artefact_ON_pfx.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public partial class Ship : MonoBehaviour
{
    /// <summary>
    /// Control flow by view type: Zoom runs only its own block, because it also enters the
    /// non-FirstPerson block but matches neither ThirdPerson, Boarding nor CaptainSkills there.
    /// ThirdPerson and CaptainSkills each run one inner block. Boarding runs the else at the
    /// Boarding check, and FirstPerson runs the outer else. All of them then reach the is_Me camera
    /// call and the is_Preview tail.
    /// </summary>
    public void SetShipView(ViewType viewType)
    {
        // Layers are reset to 14 on every call, so a layer 1 set by an earlier Zoom does not carry
        // over; only Zoom overrides them below.
        if (this.CaseDET_Macht != null)
        {
            this.CaseDET_Macht.layer = 14;
        }
        if (this.ParusesRenderer)
        {
            this.ParusesRenderer.gameObject.layer = 14;
        }
        // The wind indicator is recomputed on every view change and shows only when neither
        // boarding mode nor explore mode is active.
        if (this.is_Me && this.windDirection != null)
        {
            this.windDirection.enabled = (!Explore.AbordageMode && !Explore.ExploreMode);
        }
        // Zoom hides every view-dependent part: LOD hull, detailed mast, detailed hull,
        // first-person objects, pirate, artefacts, collision objects and loot chests.
        // CaseDET_Macht gets layer 1 and is then deactivated in the same pass.
        if (viewType == ViewType.Zoom)
        {
            if (this.CaseDET_Macht != null)
            {
                this.CaseDET_Macht.layer = 1;
            }
            if (this.ParusesRenderer)
            {
                this.ParusesRenderer.gameObject.layer = 1;
            }
            if (this.CaseLOD != null)
            {
                this.CaseLOD.SetActive(false);
            }
            if (this.CaseDET_Macht != null)
            {
                this.CaseDET_Macht.SetActive(false);
            }
            if (this.CaseDET != null)
            {
                this.CaseDET.gameObject.SetActive(false);
                // Setting transform.parent keeps the world pose, so the local pose changes. For
                // that reason every branch that reattaches CaseDET also restores DetailCaseCoord
                // and DetailCaseRot.
                this.CaseDET.transform.parent = base.transform.parent;
            }
            if (this.FirstPersonCampos != null)
            {
                this.FirstPersonCampos.gameObject.SetActive(false);
            }
            if (this.PirateOnShip != null)
            {
                this.PirateOnShip.SetActive(false);
            }
            if (this.CaseDET != null)
            {
                this.AllowOffixerSprite = true;
            }
            // ArtefactGO entries are null-checked one by one. The next two loops assume every
            // WithCollisionsOrRigid and LootChests element is assigned.
            for (int i = 0; i < this.ArtefactGO.Length; i++)
            {
                if (this.ArtefactGO[i] != null)
                {
                    this.ArtefactGO[i].SetActive(false);
                }
            }
            for (int j = 0; j < this.WithCollisionsOrRigid.Length; j++)
            {
                this.WithCollisionsOrRigid[j].SetActive(false);
            }
            for (int k = 0; k < this.LootChests.Length; k++)
            {
                this.LootChests[k].SetActive(false);
            }
        }
        // FirstPerson is handled by the else at the end of this block. Every other mode enters
        // here and then also passes the Boarding check below.
        if (viewType != ViewType.FirstPerson)
        {
            if (viewType == ViewType.ThirdPerson)
            {
                for (int l = 0; l < this.LootChests.Length; l++)
                {
                    this.LootChests[l].SetActive(false);
                }
                // The detailed hull is used in third person only for the player's own ship with
                // GraphicsQuality above 0 and outside explore mode. Any other ship, quality 0, or
                // explore mode takes the LOD path in the else.
                if (this.is_Me && SingletonMonoBehaviour<SavesManager>.Instance.Settings.GraphicsQuality > 0 && !Explore.ExploreMode)
                {
                    if (this.CaseLOD != null)
                    {
                        this.CaseLOD.SetActive(false);
                    }
                    if (this.CaseDET_Macht != null)
                    {
                        this.CaseDET_Macht.SetActive(true);
                    }
                    if (this.FirstPersonCampos != null)
                    {
                        this.FirstPersonCampos.gameObject.SetActive(true);
                    }
                    if (this.MapFP != null)
                    {
                        this.MapFP.gameObject.SetActive(false);
                    }
                    if (this.MyNightLightsPFX != null)
                    {
                        this.MyNightLightsPFX.gameObject.SetActive(false);
                    }
                    this.AllowOffixerSprite = false;
                    this.Officers1.gameObject.SetActive(false);
                    // The collision objects are made visible but inert: colliders are disabled and
                    // rigidbodies made kinematic. Boarding is the only branch that enables their
                    // physics.
                    for (int m = 0; m < this.WithCollisionsOrRigid.Length; m++)
                    {
                        this.WithCollisionsOrRigid[m].SetActive(true);
                        if (this.WithCollisionsOrRigid[m].GetComponent<CapsuleCollider>() != null)
                        {
                            this.WithCollisionsOrRigid[m].GetComponent<CapsuleCollider>().enabled = false;
                        }
                        if (this.WithCollisionsOrRigid[m].GetComponent<MeshCollider>() != null)
                        {
                            this.WithCollisionsOrRigid[m].GetComponent<MeshCollider>().enabled = false;
                        }
                        if (this.WithCollisionsOrRigid[m].GetComponent<BoxCollider>() != null)
                        {
                            this.WithCollisionsOrRigid[m].GetComponent<BoxCollider>().enabled = false;
                        }
                        if (this.WithCollisionsOrRigid[m].GetComponent<Rigidbody>() != null)
                        {
                            this.WithCollisionsOrRigid[m].GetComponent<Rigidbody>().isKinematic = true;
                        }
                    }
                    // This moves the detailed hull under the first child of MyNewVisualTransform
                    // at its stored local pose. The same four steps recur in the CaptainSkills,
                    // Boarding and FirstPerson branches.
                    if (this.CaseDET != null)
                    {
                        this.CaseDET.gameObject.SetActive(true);
                        this.CaseDET.transform.parent = this.MyNewVisualTransform.GetChild(0);
                        this.CaseDET.transform.localPosition = this.DetailCaseCoord;
                        this.CaseDET.transform.localRotation = this.DetailCaseRot;
                    }
                }
                else
                {
                    // This is the low-detail path. The mast detail, first-person objects and
                    // collision objects are hidden, and the night lights, officers and LOD hull
                    // are shown.
                    if (this.CaseDET_Macht != null)
                    {
                        this.CaseDET_Macht.SetActive(false);
                    }
                    if (this.MyNightLightsPFX != null)
                    {
                        this.MyNightLightsPFX.gameObject.SetActive(true);
                    }
                    if (this.FirstPersonCampos != null)
                    {
                        this.FirstPersonCampos.gameObject.SetActive(false);
                    }
                    for (int n = 0; n < this.WithCollisionsOrRigid.Length; n++)
                    {
                        this.WithCollisionsOrRigid[n].SetActive(false);
                    }
                    this.AllowOffixerSprite = true;
                    if (this.Officers1 != null)
                    {
                        this.Officers1.gameObject.SetActive(true);
                    }
                    if (this.CaseDET != null)
                    {
                        this.CaseDET.gameObject.SetActive(false);
                        this.CaseDET.transform.parent = base.transform.parent;
                    }
                    if (this.CaseDET != null)
                    {
                        this.AllowOffixerSprite = true;
                    }
                    if (this.CaseLOD != null)
                    {
                        this.CaseLOD.SetActive(true);
                    }
                }
                // For the player's own ship, the wheel's visibility follows the saved wheelEnabled
                // setting in third person.
                if (this.is_Me)
                {
                    NewControlling.singletone.shturwal.gameObject.SetActive(SingletonMonoBehaviour<SavesManager>.Instance.Settings.wheelEnabled);
                }
                if (this.PirateOnShip != null)
                {
                    this.PirateOnShip.SetActive(false);
                }
                if (this.is_Me)
                {
                    // When a boarding target exists, current and target zoom are both set to the
                    // same 2.2.
                    if (this.UnderAbordage != null)
                    {
                        H_camera.CurCamera.Zoom_targ = (H_camera.CurCamera.Zoom = 2.2f);
                    }
                    // Position offsets, the three rand*keep values, rotation offsets and both Y
                    // rotations are cleared, so third person starts from a zeroed camera state.
                    H_camera.CurCamera.TARGposOfsX = 0f;
                    H_camera.CurCamera.TARGposOfsY = 0f;
                    H_camera.CurCamera.TARGposOfsZ = 0f;
                    H_camera.CurCamera.randYkeep = 0f;
                    H_camera.CurCamera.randXkeep = 0f;
                    H_camera.CurCamera.randZkeep = 0f;
                    H_camera.CurCamera.YrotOfs = 0f;
                    H_camera.CurCamera.XrotOfs = 0f;
                    H_camera.CurCamera.ZrotOfs = 0f;
                    H_camera.CurCamera.Rot_Y = (H_camera.CurCamera.Targ_Rot_Y = 0f);
                    // Only the own ship in third person re-enables side decoration renderers and
                    // turns on aura emission. CaptainSkills, Boarding and FirstPerson all switch
                    // aura emission off.
                    NewControlling.singletone.ArefactBlock.SetActive(true);
                    for (int num = 0; num < this.Decor_BORT.Length; num++)
                    {
                        if (this.Decor_BORT[num] != null)
                        {
                            this.Decor_BORT[num].GetComponent<Renderer>().enabled = true;
                        }
                    }
                    for (int num2 = 0; num2 < this.Decor_AURA.Length; num2++)
                    {
                        if (this.Decor_AURA[num2] != null)
                        {
                            this.Decor_AURA[num2].GetComponent<ParticleSystem>().enableEmission = true;
                        }
                    }
                }
                // Artefacts are shown for any ship in third person, not only the player's own.
                for (int num3 = 0; num3 < this.ArtefactGO.Length; num3++)
                {
                    if (this.ArtefactGO[num3] != null)
                    {
                        this.ArtefactGO[num3].SetActive(true);
                    }
                }
            }
            // Boarding is handled by the else of this check.
            if (viewType != ViewType.Boarding)
            {
                // CaptainSkills shows the detailed hull, mast detail, first-person objects and
                // pirate, and hides the wheel and officers. Unlike third person, the decoration
                // changes here apply to every ship, not only is_Me.
                if (viewType == ViewType.CaptainSkills)
                {
                    for (int num4 = 0; num4 < this.LootChests.Length; num4++)
                    {
                        this.LootChests[num4].SetActive(false);
                    }
                    if (this.MyNightLightsPFX != null)
                    {
                        this.MyNightLightsPFX.gameObject.SetActive(false);
                    }
                    if (this.CaseLOD != null)
                    {
                        this.CaseLOD.SetActive(false);
                    }
                    if (this.CaseDET_Macht != null)
                    {
                        this.CaseDET_Macht.SetActive(true);
                    }
                    if (this.MapFP != null)
                    {
                        this.MapFP.gameObject.SetActive(false);
                    }
                    // With a detailed hull present, officer sprites are turned off. The following
                    // block activates CaseDET again and reattaches it.
                    if (this.CaseDET != null)
                    {
                        this.AllowOffixerSprite = false;
                        this.CaseDET.gameObject.SetActive(true);
                    }
                    if (this.CaseDET != null)
                    {
                        this.CaseDET.gameObject.SetActive(true);
                        this.CaseDET.transform.parent = this.MyNewVisualTransform.GetChild(0);
                        this.CaseDET.transform.localPosition = this.DetailCaseCoord;
                        this.CaseDET.transform.localRotation = this.DetailCaseRot;
                    }
                    if (this.FirstPersonCampos != null)
                    {
                        this.FirstPersonCampos.gameObject.SetActive(true);
                    }
                    // The wheel is hidden here regardless of is_Me, unlike in third person, where
                    // it follows the setting.
                    NewControlling.singletone.shturwal.gameObject.SetActive(false);
                    if (this.PirateOnShip != null)
                    {
                        this.PirateOnShip.SetActive(true);
                    }
                    this.Officers1.gameObject.SetActive(false);
                    if (this.is_Me)
                    {
                        NewControlling.singletone.ArefactBlock.SetActive(true);
                    }
                    for (int num5 = 0; num5 < this.Decor_BORT.Length; num5++)
                    {
                        if (this.Decor_BORT[num5] != null)
                        {
                            this.Decor_BORT[num5].GetComponent<Renderer>().enabled = true;
                        }
                    }
                    for (int num6 = 0; num6 < this.Decor_AURA.Length; num6++)
                    {
                        if (this.Decor_AURA[num6] != null)
                        {
                            this.Decor_AURA[num6].GetComponent<ParticleSystem>().enableEmission = false;
                        }
                    }
                    for (int num7 = 0; num7 < this.ArtefactGO.Length; num7++)
                    {
                        if (this.ArtefactGO[num7] != null)
                        {
                            this.ArtefactGO[num7].SetActive(true);
                        }
                    }
                }
            }
            else
            {
                // Loot chests are shown on every ship except the player's own, because each
                // chest's active state is !is_Me.
                for (int num8 = 0; num8 < this.LootChests.Length; num8++)
                {
                    this.LootChests[num8].SetActive(!this.is_Me);
                }
                // This is the only branch that makes the collision objects physical: colliders are
                // enabled and rigidbodies stop being kinematic.
                for (int num9 = 0; num9 < this.WithCollisionsOrRigid.Length; num9++)
                {
                    this.WithCollisionsOrRigid[num9].SetActive(true);
                    if (this.WithCollisionsOrRigid[num9].GetComponent<CapsuleCollider>() != null)
                    {
                        this.WithCollisionsOrRigid[num9].GetComponent<CapsuleCollider>().enabled = true;
                    }
                    if (this.WithCollisionsOrRigid[num9].GetComponent<MeshCollider>() != null)
                    {
                        this.WithCollisionsOrRigid[num9].GetComponent<MeshCollider>().enabled = true;
                    }
                    if (this.WithCollisionsOrRigid[num9].GetComponent<BoxCollider>() != null)
                    {
                        this.WithCollisionsOrRigid[num9].GetComponent<BoxCollider>().enabled = true;
                    }
                    if (this.WithCollisionsOrRigid[num9].GetComponent<Rigidbody>() != null)
                    {
                        this.WithCollisionsOrRigid[num9].GetComponent<Rigidbody>().isKinematic = false;
                    }
                }
                if (this.MyNightLightsPFX != null)
                {
                    this.MyNightLightsPFX.gameObject.SetActive(false);
                }
                if (this.CaseLOD != null)
                {
                    this.CaseLOD.SetActive(false);
                }
                if (this.CaseDET_Macht != null)
                {
                    this.CaseDET_Macht.SetActive(true);
                }
                if (this.MapFP != null)
                {
                    this.MapFP.gameObject.SetActive(false);
                }
                if (this.FirstPersonCampos != null)
                {
                    this.FirstPersonCampos.gameObject.SetActive(false);
                }
                NewControlling.singletone.shturwal.gameObject.SetActive(false);
                if (this.PirateOnShip != null)
                {
                    this.PirateOnShip.SetActive(false);
                }
                this.Officers1.gameObject.SetActive(false);
                if (this.CaseDET != null)
                {
                    this.AllowOffixerSprite = false;
                    this.CaseDET.gameObject.SetActive(true);
                    this.CaseDET.transform.parent = this.MyNewVisualTransform.GetChild(0);
                    this.CaseDET.transform.localPosition = this.DetailCaseCoord;
                    this.CaseDET.transform.localRotation = this.DetailCaseRot;
                }
                // Boarding stops movement. Sail speed and the speed icon go to 0, and the current
                // and target speeds are zeroed on this ship and, if present, on the ship in
                // UnderAbordage.
                NewControlling.singletone.SetParusSpeed(0f);
                NewControlling.singletone.Set_spd_Icon(0);
                this.Ship_CurrentSpeed = (this.Ship_TargetSpeed = 0f);
                if (this.UnderAbordage != null)
                {
                    this.UnderAbordage.Ship_CurrentSpeed = (this.UnderAbordage.Ship_TargetSpeed = 0f);
                }
                for (int num10 = 0; num10 < this.ArtefactGO.Length; num10++)
                {
                    if (this.ArtefactGO[num10] != null)
                    {
                        this.ArtefactGO[num10].SetActive(false);
                    }
                }
                // Boarding hides artefacts and side decoration and stops aura emission. The
                // artefact UI block below is hidden regardless of is_Me.
                for (int num11 = 0; num11 < this.Decor_BORT.Length; num11++)
                {
                    if (this.Decor_BORT[num11] != null)
                    {
                        this.Decor_BORT[num11].GetComponent<Renderer>().enabled = false;
                    }
                }
                for (int num12 = 0; num12 < this.Decor_AURA.Length; num12++)
                {
                    if (this.Decor_AURA[num12] != null)
                    {
                        this.Decor_AURA[num12].GetComponent<ParticleSystem>().enableEmission = false;
                    }
                }
                NewControlling.singletone.ArefactBlock.SetActive(false);
            }
        }
        else
        {
            // First person hides loot chests and keeps collision objects active but inert, as in
            // detailed third person. It also shows MapFP and the first-person objects while hiding
            // the LOD hull and mast detail.
            for (int num13 = 0; num13 < this.LootChests.Length; num13++)
            {
                this.LootChests[num13].SetActive(false);
            }
            for (int num14 = 0; num14 < this.WithCollisionsOrRigid.Length; num14++)
            {
                this.WithCollisionsOrRigid[num14].SetActive(true);
                if (this.WithCollisionsOrRigid[num14].GetComponent<CapsuleCollider>() != null)
                {
                    this.WithCollisionsOrRigid[num14].GetComponent<CapsuleCollider>().enabled = false;
                }
                if (this.WithCollisionsOrRigid[num14].GetComponent<MeshCollider>() != null)
                {
                    this.WithCollisionsOrRigid[num14].GetComponent<MeshCollider>().enabled = false;
                }
                if (this.WithCollisionsOrRigid[num14].GetComponent<BoxCollider>() != null)
                {
                    this.WithCollisionsOrRigid[num14].GetComponent<BoxCollider>().enabled = false;
                }
                if (this.WithCollisionsOrRigid[num14].GetComponent<Rigidbody>() != null)
                {
                    this.WithCollisionsOrRigid[num14].GetComponent<Rigidbody>().isKinematic = true;
                }
            }
            if (this.MyNightLightsPFX != null)
            {
                this.MyNightLightsPFX.gameObject.SetActive(false);
            }
            if (this.CaseLOD != null)
            {
                this.CaseLOD.SetActive(false);
            }
            if (this.CaseDET_Macht != null)
            {
                this.CaseDET_Macht.SetActive(false);
            }
            if (this.MapFP != null)
            {
                this.MapFP.gameObject.SetActive(true);
            }
            if (this.FirstPersonCampos != null)
            {
                this.FirstPersonCampos.gameObject.SetActive(true);
            }
            NewControlling.singletone.shturwal.gameObject.SetActive(false);
            if (this.PirateOnShip != null)
            {
                this.PirateOnShip.SetActive(false);
            }
            this.Officers1.gameObject.SetActive(false);
            if (this.CaseDET != null)
            {
                this.AllowOffixerSprite = false;
                this.CaseDET.gameObject.SetActive(true);
                this.CaseDET.transform.parent = this.MyNewVisualTransform.GetChild(0);
                this.CaseDET.transform.localPosition = this.DetailCaseCoord;
                this.CaseDET.transform.localRotation = this.DetailCaseRot;
            }
            // Artefacts stay visible, but side decoration renderers and aura emission are switched
            // off in first person.
            for (int num15 = 0; num15 < this.ArtefactGO.Length; num15++)
            {
                if (this.ArtefactGO[num15] != null)
                {
                    this.ArtefactGO[num15].SetActive(true);
                }
            }
            for (int num16 = 0; num16 < this.Decor_BORT.Length; num16++)
            {
                if (this.Decor_BORT[num16] != null)
                {
                    this.Decor_BORT[num16].GetComponent<Renderer>().enabled = false;
                }
            }
            for (int num17 = 0; num17 < this.Decor_AURA.Length; num17++)
            {
                if (this.Decor_AURA[num17] != null)
                {
                    this.Decor_AURA[num17].GetComponent<ParticleSystem>().enableEmission = false;
                }
            }
            if (this.is_Me)
            {
                NewControlling.singletone.ArefactBlock.SetActive(true);
            }
        }
        // For the player's own ship, the camera's 3D settings are reapplied after every view
        // change, whichever branch ran.
        if (this.is_Me)
        {
            H_camera.CurCamera.Set3Dsettings();
        }
        // A preview ship always ends with officers hidden and every decoration object deactivated,
        // overriding whatever the branch set. Union requires all five Decor arrays to be non-null.
        // It yields each object once even if it appears in several arrays, and null entries are
        // skipped.
        if (this.is_Preview)
        {
            this.AllowOffixerSprite = false;
            this.Officers1.gameObject.SetActive(false);
            foreach (GameObject gameObject in Decor_AURA.Union(Decor_BORT).Union(Decor_NOSE).Union(Decor_PTCH).Union(Decor_WATR))
            {
                if (gameObject != null)
                {
                    gameObject.gameObject.SetActive(false);
                }
            }
        }
    }

    public NewEvent InitedFromHere { get; set; }

    /// <summary>
    /// After 0.1 s, clears the Decor_PTCH particle system at the index held by T_Core.MyShip,
    /// applied to this instance's Decor_PTCH array. A negative index or LockSetDecor being set
    /// skips the clear. Otherwise the index must fit within Decor_PTCH.
    /// </summary>
    private IEnumerator ClearPatchPFX()
    {
        yield return new WaitForSeconds(0.1f);
        if (!T_Core.MyShip.LockSetDecor && T_Core.MyShip.DecoInx_Path >= 0 && this.Decor_PTCH[T_Core.MyShip.DecoInx_Path] != null)
            this.Decor_PTCH[T_Core.MyShip.DecoInx_Path].GetComponent<ParticleSystem>().Clear();
        yield break;
    }

    public void ClearPFX_caller()
    {
        if (!H_Network.TournamentSpectator)
        {
            // The coroutine is started by name, so the string must match the method name exactly.
            // Renaming ClearPatchPFX would leave this call starting nothing. Tournament spectators
            // never run it.
            base.StartCoroutine("ClearPatchPFX");
        }
    }

    /// <summary>
    /// indx must be valid for both ArtefactGO and Artefact_ON_pfx. The flag is set only when the
    /// artefact object exists, even if no child has a particle system. Only direct children are
    /// searched, and Play(false) starts each found system without its own children.
    /// </summary>
    public void SetArtefactPFX_ON(int indx)
    {
        if (ArtefactGO[indx] != null)
        {
            Artefact_ON_pfx[indx] = true;
            Transform GO_child = ArtefactGO[indx].transform;
            for (int i = 0; i < GO_child.childCount; i++)
                if (GO_child.GetChild(i).GetComponent<ParticleSystem>() != null)
                    GO_child.GetChild(i).GetComponent<ParticleSystem>().Play(false);
        }
    }

    /// <summary>
    /// Stops every artefact slot below ArtefactsLimit whose item has _UnvrsalSysIndex equal to TYPE
    /// and whose flag is on. Example: if slots 0 and 2 hold type 5 and are both on, and slot 1
    /// holds another type, passing 5 stops slots 0 and 2 and clears their flags, leaving slot 1
    /// untouched. ArtefactTovar and Artefact_ON_pfx must have at least ArtefactsLimit entries.
    /// </summary>
    public void SetArtefactPFX_OFF(int TYPE)
    {
        for (int i = 0; i < ArtefactsLimit; i++)
            if (ArtefactTovar[i] != null && ArtefactTovar[i]._UnvrsalSysIndex == TYPE && Artefact_ON_pfx[i])
            {
                // This checks the array itself, not the element. The element is non-null here
                // because SetArtefactPFX_ON sets a flag only for a non-null object. StopEmitting
                // stops new particles while live ones fade out.
                if (ArtefactGO != null)
                {
                    for (int j = 0; j < ArtefactGO[i].transform.childCount; j++)
                        if (ArtefactGO[i].transform.GetChild(j).GetComponent<ParticleSystem>() != null)
                            ArtefactGO[i].transform.GetChild(j).GetComponent<ParticleSystem>().Stop(false, ParticleSystemStopBehavior.StopEmitting);
                }
                // The flag is cleared even when ArtefactGO is null, so a later SetArtefactPFX_ON
                // call can start the effect again.
                Artefact_ON_pfx[i] = false;
            }
    }
}
