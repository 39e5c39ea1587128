// Replacement of the skinned-model runtime library: reads SkinningData from the plain-text body of a
// model's .tag file. One statement a line; blank lines and lines starting with '#' are skipped;
// numbers use '.' as the decimal point. A MATRIX is the word "identity" or 16 comma-separated
// numbers M11,M12,...,M44 (no spaces).
//   bone PARENT BINDPOSE INVERSEBINDPOSE   next bone: parent index (-1 for the root; parents come
//                                          first), transform relative to the parent, inverse
//                                          absolute bind transform (both MATRIX)
//   clip SECONDS NAME                      a new clip of that duration; NAME is the rest of the line
//   key BONE SECONDS MATRIX                a keyframe of the last clip; keys in time order
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace SkinnedModel
{
    public class SkinningDataReader : ContentTypeReader<SkinningData>
    {
        protected override SkinningData Read(ContentReader input, SkinningData existingInstance)
        {
            var clips = new Dictionary<string, AnimationClip>();
            var bindPose = new List<Matrix>();
            var inverseBindPose = new List<Matrix>();
            var hierarchy = new List<int>();
            AnimationClip clip = null;

            StreamReader text = new StreamReader(input.BaseStream);
            string line;
            while ((line = text.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                string[] words = line.Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
                switch (words[0])
                {
                    case "bone":
                        string[] matrices = words[2].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                        hierarchy.Add(int.Parse(words[1], CultureInfo.InvariantCulture));
                        bindPose.Add(ParseMatrix(matrices[0]));
                        inverseBindPose.Add(ParseMatrix(matrices[1]));
                        break;
                    case "clip":
                        clip = new AnimationClip(ParseSeconds(words[1]), new List<Keyframe>());
                        clips.Add(words[2], clip);
                        break;
                    case "key":
                        string[] rest = words[2].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                        clip.Keyframes.Add(new Keyframe(int.Parse(words[1], CultureInfo.InvariantCulture),
                            ParseSeconds(rest[0]), ParseMatrix(rest[1])));
                        break;
                    default:
                        throw new InvalidDataException("Unknown skinning data statement: " + line);
                }
            }
            return new SkinningData(clips, bindPose, inverseBindPose, hierarchy);
        }

        private static TimeSpan ParseSeconds(string word)
        {
            return TimeSpan.FromSeconds(double.Parse(word, CultureInfo.InvariantCulture));
        }

        private static Matrix ParseMatrix(string word)
        {
            if (word == "identity")
                return Matrix.Identity;
            string[] n = word.Split(',');
            float[] m = Array.ConvertAll(n, s => float.Parse(s, CultureInfo.InvariantCulture));
            Matrix result;
            result.M11 = m[0]; result.M12 = m[1]; result.M13 = m[2]; result.M14 = m[3];
            result.M21 = m[4]; result.M22 = m[5]; result.M23 = m[6]; result.M24 = m[7];
            result.M31 = m[8]; result.M32 = m[9]; result.M33 = m[10]; result.M34 = m[11];
            result.M41 = m[12]; result.M42 = m[13]; result.M43 = m[14]; result.M44 = m[15];
            return result;
        }
    }
}
