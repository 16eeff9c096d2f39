/*
 * Checks that int_z survives two storage paths. A value written and read through IntZConverter
 * comes back equal and passes Validate. A value saved as eight text lines loads back intact, but
 * reads zero once one line is changed.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Xunit;

// Job: numbers kept in saves resist tampering (int_z).
public class IntZTests
{
    class Holder
    {
        /// <summary>
        /// The attribute makes Json.NET write and read this field through IntZConverter.
        /// </summary>
        [JsonConverter(typeof(IntZConverter))] public int_z value;
    }

    [Fact]
    public void ValueRoundTripsThroughJson()
    {
        string json = JsonConvert.SerializeObject(new Holder { value = 1234 });
        Holder back = JsonConvert.DeserializeObject<Holder>(json);
        Assert.Equal(1234, back.value.Get());
        Assert.True(back.value.Validate());
    }

    [Fact]
    public void AlteredStoredValueIsCaughtAndReadsZero()
    {
        var stored = new int_z(4321);
        var mem = new MemoryStream();
        using (var sw = new StreamWriter(mem, leaveOpen: true)) stored.Save(sw);
        // Dropping empty entries keeps a trailing newline from counting as a ninth line.
        var lines = new List<string>(System.Text.Encoding.UTF8.GetString(mem.ToArray()).Split('\n', System.StringSplitOptions.RemoveEmptyEntries));
        Assert.Equal(8, lines.Count);

        var intact = new int_z();
        int start = 0;
        Assert.Equal(4321, intact.LoadOldSave(lines.ConvertAll(l => l.Trim()), ref start));

        int slot = int.Parse(lines[4]);               // the slot that holds the coded value
        // Shifting that stored number by 1000 makes Load reject it, so Get returns 0 instead of
        // 4321.
        lines[slot] = (int.Parse(lines[slot]) + 1000).ToString();
        var altered = new int_z();
        altered.Load(new StreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(string.Join("\n", lines)))));
        Assert.Equal(0, altered.Get());
    }
}
