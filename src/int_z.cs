/*
 * Stores an int as two differently encoded copies plus random keys in an eight-slot array, so the
 * plain number never sits in memory as written. Set picks two distinct slot indices from 0–3 and
 * two keys, encodes the value into both slots, and Get decodes it from the first slot. Validate
 * decodes both copies and checks that they agree. The loaders read raw slots from text and check
 * them with Validate; on a mismatch they log an error or set H_Core.WasHack, then store zero.
 * Unity serialization goes through the plain field d instead.
 */
using System;
using UnityEngine;
using System.IO;
[System.Serializable]
public class int_z : ISerializationCallbackReceiver
{
    /// <summary>
    /// Plain copy of the value, used only for Unity serialization: it is filled just before
    /// serializing and encoded back into Zerg right after deserializing.
    /// </summary>
    [SerializeField] int d;

    public string SaveName;
    /// <summary>
    /// Slots 0–3 hold encoded copies, and only the two picked by Set are meaningful. Slots 4 and 5
    /// are the indices of those two copies, and slots 6 and 7 are keys in 100–998.
    /// </summary>
    int[] Zerg = new int[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
    public int_z()
    {

    }
    public int_z(int StartValue)
    {
        Set(StartValue);
    }
    public void OnBeforeSerialize()
    {
        d = Get();
    }

    public void OnAfterDeserialize()
    {
        Set(d);
    }
    /// <summary>
    /// Each conversion builds a new instance through Set, so it gets fresh random indices and keys.
    /// </summary>
    public static implicit operator int_z(int value)
    {
        return new int_z(value);
    }
    public static implicit operator int(int_z value)
    {
        return value.Get();
    }
    /// <summary>
    /// Writes the eight raw slots, one per line, in index order; Load and both stream LoadOldSave
    /// overloads read back this same eight-line layout.
    /// </summary>
    public void Save(StreamWriter sav)
    {
        sav.WriteLine(Zerg[0]);
        sav.WriteLine(Zerg[1]);
        sav.WriteLine(Zerg[2]);
        sav.WriteLine(Zerg[3]);
        sav.WriteLine(Zerg[4]);
        sav.WriteLine(Zerg[5]);
        sav.WriteLine(Zerg[6]);
        sav.WriteLine(Zerg[7]);
    }
    /// <summary>
    /// int.Parse throws on a non-numeric line or on a null line at end of stream, so a short or
    /// damaged file raises an exception rather than reaching Validate.
    /// </summary>
    public void Load(StreamReader sav)
    {
        Zerg[0] = int.Parse(sav.ReadLine());
        Zerg[1] = int.Parse(sav.ReadLine());
        Zerg[2] = int.Parse(sav.ReadLine());
        Zerg[3] = int.Parse(sav.ReadLine());
        Zerg[4] = int.Parse(sav.ReadLine());
        Zerg[5] = int.Parse(sav.ReadLine());
        Zerg[6] = int.Parse(sav.ReadLine());
        Zerg[7] = int.Parse(sav.ReadLine());
        if (!Validate())
        {
            Debug.LogError("int_z value is failed to load!");
            recreateArr();
            Set(0);
        }
    }
    /// <summary>
    /// Same read as Load, but a failed check sets H_Core.WasHack instead of logging, and the
    /// decoded value is returned.
    /// </summary>
    public int LoadOldSave(StreamReader sav)
    {
        Zerg[0] = int.Parse(sav.ReadLine());
        Zerg[1] = int.Parse(sav.ReadLine());
        Zerg[2] = int.Parse(sav.ReadLine());
        Zerg[3] = int.Parse(sav.ReadLine());
        Zerg[4] = int.Parse(sav.ReadLine());
        Zerg[5] = int.Parse(sav.ReadLine());
        Zerg[6] = int.Parse(sav.ReadLine());
        Zerg[7] = int.Parse(sav.ReadLine());
        if (!Validate())
        {
            recreateArr();
            Set(0);
            H_Core.WasHack = true;
        }
        return Get();
    }
    /// <summary>
    /// Reads eight consecutive entries starting at start and advances start past them, so repeated
    /// calls can walk a list of several values.
    /// </summary>
    public int LoadOldSave(System.Collections.Generic.List<string> arr, ref int start)
    {
        // When fewer than eight entries remain, the value is reset to zero and start is left
        // unchanged.
        if (start + 8 > arr.Count)
        {
            recreateArr();
            Set(0);
            return Get();
        }
        Zerg[0] = int.Parse(arr[start]);
        Zerg[1] = int.Parse(arr[start+1]);
        Zerg[2] = int.Parse(arr[start+2]);
        Zerg[3] = int.Parse(arr[start+3]);
        Zerg[4] = int.Parse(arr[start+4]);
        Zerg[5] = int.Parse(arr[start+5]);
        Zerg[6] = int.Parse(arr[start+6]);
        Zerg[7] = int.Parse(arr[start+7]);
        start = start + 8;
        if (!Validate())
        {
            recreateArr();
            Set(0);
            H_Core.WasHack = true;
        }
        return Get();
    }
    /// <summary>
    /// Returns false when the first line is not an integer; TryParse then writes 0 into slot 0 and
    /// the other slots keep their old contents.
    /// </summary>
    public bool QwestLoad(StreamReader sav)
    {
        var were = int.TryParse(sav.ReadLine(), out Zerg[0]);
        if (were)
        {
            Zerg[1] = int.Parse(sav.ReadLine());
            Zerg[2] = int.Parse(sav.ReadLine());
            Zerg[3] = int.Parse(sav.ReadLine());
            Zerg[4] = int.Parse(sav.ReadLine());
            Zerg[5] = int.Parse(sav.ReadLine());
            Zerg[6] = int.Parse(sav.ReadLine());
            Zerg[7] = int.Parse(sav.ReadLine());
            if (!Validate())
            {
                Debug.LogError("int_z value is failed to load!");
                recreateArr();
                Set(0);
            }
        }
        return were;
    }

    /// <summary>
    /// Draws fresh indices and keys on each call, so the same value gives different slot contents
    /// each time it is set.
    /// </summary>
    public void Set(int value)
    {
        System.Random rnd = new System.Random();
        Zerg[4] = rnd.Next(0, 4);
        Zerg[5] = rnd.Next(0, 4);
        // Both copies must sit in different slots; equal picks are replaced with the fixed pair 0
        // and 2.
        if (Zerg[4] == Zerg[5])
        {
            Zerg[4] = 0;
            Zerg[5] = 2;
        }
        Zerg[6] = rnd.Next(100, 999);
        Zerg[7] = rnd.Next(100, 999);
        // Equal keys are replaced with the fixed pair 333 and 777.
        if (Zerg[6] == Zerg[7])
        {
            Zerg[7] = 777;
            Zerg[6] = 333;
        }

        if (Zerg[4] == 0)
        {
            Zerg[Zerg[4]] = value ^ Zerg[6];
        }
        if (Zerg[4] == 1)
        {
            Zerg[Zerg[4]] = -value ^ Zerg[7];
        }
        // Slot 2 uses arithmetic instead of XOR. For value 5 with key 400: (-5-7)=-12, ×3=-36,
        // +2=-34, ×5=-170, −400=-570, ×2=-1140. Get reverses this: -1140/2=-570, +400=-170,
        // /5=-34, −2=-36, /3=-12, +7=-5, and negating gives 5.
        if (Zerg[4] == 2)
        {
            Zerg[Zerg[4]] = ((-1 * value - 7) * 3 + 2) * 5 - Zerg[7];
            Zerg[Zerg[4]] *= 2;
        }
        if (Zerg[4] == 3)
        {
            Zerg[Zerg[4]] = -value ^ Zerg[6];
        }

        if (Zerg[5] == 0)
        {
            Zerg[Zerg[5]] = value ^ Zerg[6];
        }
        if (Zerg[5] == 1)
        {
            Zerg[Zerg[5]] = -value ^ Zerg[7];
        }
        if (Zerg[5] == 2)
        {
            Zerg[Zerg[5]] = ((-1 * value - 7) * 3 + 2) * 5 - Zerg[7];
            Zerg[Zerg[5]] *= 2;
        }
        if (Zerg[5] == 3)
        {
            Zerg[Zerg[5]] = -value ^ Zerg[6];
        }
    }
    /// <summary>
    /// Decodes the copies at slots Zerg[4] and Zerg[5] with the same formulas as Get and returns
    /// true only if the two agree. Each branch handles one ordered pair of distinct indices.
    /// </summary>
    public bool Validate()
    {
        if (Zerg[4] == 0 && Zerg[5] == 1)
        {
            var result = 0; var m1 = 0; var m2 = 0;
            m1 = Zerg[6]; m2 = Zerg[7];
            m1 = m1 ^ Zerg[0];
            m2 = m2 ^ Zerg[1];
            result = -m2;
            if (m1 == result)
                return true;
            return false;
        }

        if (Zerg[4] == 0 && Zerg[5] == 2)
        {
            var result = 0; var m1 = 0; var m2 = 0;
            m1 = Zerg[6]; m2 = ((((Zerg[2] / 2 + Zerg[7]) / 5 - 2) / 3 + 7));
            m1 = m1 ^ Zerg[0];
            result = -m2;
            if (m1 == result)
                return true;
            return false;
        }

        if (Zerg[4] == 0 && Zerg[5] == 3)
        {
            var result = 0; var m1 = 0; var m2 = 0;
            m1 = Zerg[6]; m2 = Zerg[6];
            m1 = m1 ^ Zerg[0];
            m2 = m2 ^ Zerg[3];
            result = -m2;
            if (m1 == result)
                return true;
            return false;
        }

        if (Zerg[4] == 1 && Zerg[5] == 0)
        {
            var result = 0; var m1 = 0; var m2 = 0;
            m1 = -(Zerg[7] ^ Zerg[1]); m2 = Zerg[6];
            m2 = m2 ^ Zerg[0];
            result = m2;
            if (m1 == result)
                return true;
            return false;
        }

        if (Zerg[4] == 1 && Zerg[5] == 2)
        {
            var result = 0; var m1 = 0; var m2 = 0;
            m1 = -(Zerg[7] ^ Zerg[1]); m2 = ((((Zerg[2] / 2 + Zerg[7]) / 5 - 2) / 3 + 7));
            result = -m2;
            if (m1 == result)
                return true;
            return false;
        }

        if (Zerg[4] == 1 && Zerg[5] == 3)
        {
            var result = 0; var m1 = 0; var m2 = 0;
            m1 = -(Zerg[7] ^ Zerg[1]); m2 = Zerg[6];
            m2 = m2 ^ Zerg[3];
            result = -m2;
            if (m1 == result)
                return true;
            return false;
        }

        if (Zerg[4] == 2 && Zerg[5] == 0)
        {
            var result = 0; var m1 = 0; var m2 = 0;
            m1 = -(((Zerg[2] / 2 + Zerg[7]) / 5 - 2) / 3 + 7); m2 = Zerg[6];
            m2 = m2 ^ Zerg[0];
            result = m2;
            if (m1 == result)
                return true;
            return false;
        }

        if (Zerg[4] == 2 && Zerg[5] == 1)
        {
            var result = 0; var m1 = 0; var m2 = 0;
            m1 = -((((Zerg[2] / 2 + Zerg[7]) / 5 - 2) / 3 + 7)); m2 = Zerg[7] ^ Zerg[1];
            result = -m2;
            if (m1 == result)
                return true;
            return false;
        }

        if (Zerg[4] == 2 && Zerg[5] == 3)
        {
            var result = 0; var m1 = 0; var m2 = 0;
            m1 = -((((Zerg[2] / 2 + Zerg[7]) / 5 - 2) / 3 + 7)); m2 = Zerg[6];
            m2 = m2 ^ Zerg[3];
            result = -m2;
            if (m1 == result)
                return true;
            return false;
        }

        if (Zerg[4] == 3 && Zerg[5] == 0)
        {
            var result = 0; var m1 = 0; var m2 = 0;
            m1 = -(Zerg[6] ^ Zerg[3]); m2 = Zerg[6];
            m2 = m2 ^ Zerg[0];
            result = m2;
            if (m1 == result)
                return true;
            return false;
        }

        if (Zerg[4] == 3 && Zerg[5] == 1)
        {
            var result = 0; var m1 = 0; var m2 = 0;
            m1 = -(Zerg[6] ^ Zerg[3]); m2 = Zerg[7] ^ Zerg[1];
            result = -m2;
            if (m1 == result)
                return true;
            return false;
        }

        if (Zerg[4] == 3 && Zerg[5] == 2)
        {
            var result = 0; var m1 = 0; var m2 = 0;
            m1 = -(Zerg[6] ^ Zerg[3]); m2 = (-1 * (((Zerg[2] / 2 + Zerg[7]) / 5 - 2) / 3 + 7));
            result = m2;
            if (m1 == result)
                return true;
            return false;
        }

        // Equal indices, or any index outside 0–3, as can come from a loaded file, count as
        // invalid.
        return false;
    }
    /// <summary>
    /// Decodes only the copy named by Zerg[4]; the second copy is read only by Validate. Any index
    /// other than 0, 1 or 2 falls through to the slot 3 formula.
    /// </summary>
    public int Get()
    {
        if (Zerg[4] == 0)
        {
            return Zerg[6] ^ Zerg[0];
        }
        if (Zerg[4] == 1)
        {
            return -(Zerg[7] ^ Zerg[1]);
        }
        if (Zerg[4] == 2)
        {
            return -(((Zerg[2] / 2 + Zerg[7]) / 5 - 2) / 3 + 7);
        }
        else
        {
            return -(Zerg[6] ^ Zerg[3]);
        }
    }
    /// <summary>
    /// Puts the same eight values into a newly allocated array. Every caller runs Set(0) right
    /// afterwards, which overwrites the contents.
    /// </summary>
    public void recreateArr()
    {
        var a = Zerg[0];
        var b = Zerg[1];
        var c = Zerg[2];
        var di = Zerg[3];
        var ji = Zerg[4];
        var oij = Zerg[5];
        var ihr= Zerg[6];
        var nfr = Zerg[7];
        Zerg = new int[8];
        Zerg[0] = a;
        Zerg[1] = b;
        Zerg[2] = c;
        Zerg[3] = di;
        Zerg[4] = ji;
        Zerg[5] = oij;
        Zerg[6] = ihr;
        Zerg[7] = nfr;
    }
    /// <summary>
    /// The arithmetic operators decode both operands, compute on plain ints and return a new
    /// instance, so the operands are not changed.
    /// </summary>
    public static int_z operator +(int_z a, int_z b)
    {
        return new int_z(a.Get() + b.Get());
    }
    public static int_z operator -(int_z a, int_z b)
    {
        return new int_z(a.Get() - b.Get());
    }
    public static int_z operator +(int_z a, int b)
    {
        return new int_z(a.Get() + b);
    }
    public static int_z operator -(int_z a, int b)
    {
        return new int_z(a.Get() - b);
    }
    public override string ToString()
    {
        return Get().ToString();
    }
    /// <summary>
    /// Changes this instance in place: it decodes the value, adds to it and re-encodes the result
    /// with new keys.
    /// </summary>
    public void Add(int value)
    {
        Set(Get() + value);
    }
}
