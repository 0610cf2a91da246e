/*
 * Reads a line-based text asset from Resources into the SlotModel given at construction. Each line
 * is split into fields, and the first field picks the record type: win thresholds, marks with pay
 * tables, extra-mark chances, reel strips, pay lines or replacement cells. Records are added in
 * file order, and a duplicate id makes Dictionary.Add throw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Fills a SlotModel from the text asset slots/NAME (format described at the top of
/// Resources/slots/default.txt).
/// </summary>
public class SlotConfig {
    SlotModel model;

    public SlotConfig(SlotModel model) {
        this.model = model;
    }

    public void ReadConfig(string configName) {
        TextAsset asset = Resources.Load("slots/" + configName) as TextAsset;
        // A missing asset only logs an error and leaves the model as it was.
        if (asset == null) {
            Debug.LogError("slot config not found: slots/" + configName);
            return;
        }
        foreach (string line in asset.text.Split('\n')) {
            // \r is a separator too, so CRLF files parse the same. Blank lines and lines starting
            // with # are skipped.
            string[] f = line.Split(new char[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            if (f.Length == 0 || f[0].StartsWith("#")) {
                continue;
            }
            switch (f[0]) {
                case "bigwin":
                    model.bigwin = Int(f[1]);
                    break;
                case "megawin":
                    model.megawin = Int(f[1]);
                    break;
                case "mark":
                    // The fields are id, type, sprite and the two AnimationInfo arguments, then
                    // any number of multipliers for runs of 1, 2, ... marks. A line of exactly six
                    // fields gives an empty pay table, which pays nothing.
                    AnimationInfo anim = new AnimationInfo(f[4], Int(f[5]));
                    float[] rations = new float[f.Length - 6];
                    for (int i = 0; i < rations.Length; i++) {
                        rations[i] = float.Parse(f[6 + i], CultureInfo.InvariantCulture);
                    }
                    model.marks_info.Add(Int(f[1]), new MarkInfo(Int(f[1]), f[3], MarkType(f[2]), new RationInfo(rations, anim)));
                    break;
                case "extra":
                    // An extra record must come after the mark it names, or the lookup throws. It
                    // sets the chance on that same MarkInfo, which both dictionaries then share.
                    MarkInfo mark = model.marks_info[Int(f[1])];
                    mark.insert_chance = Int(f[2]);
                    model.ex_marks_info.Add(mark.id, mark);
                    break;
                case "reel":
                    model.barabans_info.Add(Int(f[1]), new BarabanInfo(Int(f[1]), Int(f[2]), Ints(f, 3)));
                    break;
                case "line":
                    model.lines_info.Add(Int(f[1]), new LineInfo(Ints(f, 2)));
                    break;
                case "replace":
                    int[] reels = new int[f.Length - 3];
                    int[] positions = new int[reels.Length];
                    for (int i = 0; i < reels.Length; i++) {
                        // Each cell is reel:position, so "replace wild 7 0:4 2:7" gives reels {0,
                        // 2} and positions {4, 7}.
                        string[] cell = f[3 + i].Split(':');
                        reels[i] = Int(cell[0]);
                        positions[i] = Int(cell[1]);
                    }
                    model.replace_info.Add(MarkType(f[1]), new ReplaceInfo(Int(f[2]), reels, positions));
                    break;
                default:
                    throw new FormatException("slot config " + configName + ": unknown record: " + line);
            }
        }
    }

    static EExtraMarkType MarkType(string name) {
        return (EExtraMarkType)Enum.Parse(typeof(EExtraMarkType), name);
    }

    static int Int(string s) {
        return int.Parse(s, CultureInfo.InvariantCulture);
    }

    static int[] Ints(string[] f, int from) {
        int[] result = new int[f.Length - from];
        for (int i = 0; i < result.Length; i++) {
            result[i] = Int(f[from + i]);
        }
        return result;
    }
}
