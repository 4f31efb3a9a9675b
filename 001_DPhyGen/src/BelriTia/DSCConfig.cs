/*
 * Holds the settings for one DSC compression run and reads integer settings out of the text
 * configuration file named by configFn. A lookup scans that file line by line, treating the first
 * token as the key, and recurses into files named on INCLUDE lines. Each match replaces the value
 * found before it, so the last match in file order wins. The class is binary-serializable: fields
 * added later carry OptionalField so older streams still load, and a deserializing callback
 * restores the two fields whose default is true. Copying and equality both go field by field.
 */
using System;
using System.IO;
using System.Runtime.Remoting.Contexts;

namespace BelriTia
{
    [Serializable]
    public class DSCConfig
    {
        public DSCConfig()
        {
        }

        // Constructor for standalone DSC testing, when no GUI is being used
        public DSCConfig(int X, int Y)
        {
            pictureWidth = X;
            pictureHeight = Y;
        }

        /// <summary>
        /// Copies every field, name included; all fields are value types or immutable strings, so
        /// the copy shares nothing mutable with the source.
        /// </summary>
        public DSCConfig(DSCConfig config)
        {
            name = config.name;
            configFn = config.configFn;
            sliceWidth = config.sliceWidth;
            sliceHeight = config.sliceHeight;
            simple422 = config.simple422;
            native422 = config.native422;
            native420 = config.native420;
            dscVersion12 = config.dscVersion12;
            useYUVInput = config.useYUVInput;
            useRec709 = config.useRec709;
            useBlockPrediction = config.useBlockPrediction;
            oneChunkPerPacket = config.oneChunkPerPacket;
            pictureWidth = config.pictureWidth;
            pictureHeight = config.pictureHeight;
        }


        /// <summary>
        /// The config file path is compared case-insensitively. name is not compared, so two
        /// configs that differ only in their display name count as equal.
        /// </summary>
        public bool IsEqual(DSCConfig config)
        {
            if (String.Compare(configFn, config.configFn, true) != 0) return false;
            if (sliceWidth != config.sliceWidth) return false;
            if (sliceHeight != config.sliceHeight) return false;
            if (simple422 != config.simple422) return false;
            if (native422 != config.native422) return false;
            if (native420 != config.native420) return false;
            if (dscVersion12 != config.dscVersion12) return false;
            if (useYUVInput != config.useYUVInput) return false;
            if (useRec709 != config.useRec709) return false;
            if (useBlockPrediction != config.useBlockPrediction) return false;
            if (oneChunkPerPacket != config.oneChunkPerPacket) return false;
            if (pictureWidth != config.pictureWidth) return false;
            if (pictureHeight != config.pictureHeight) return false;
            return true;
        }

        /// <summary>
        /// Returns the display name, which is null after the parameterless and (X, Y) constructors
        /// because name has no initializer.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Looks the setting up in this object's own configFn.
        /// </summary>
        public bool ParseConfigForSetting(String settingName, Boolean setErr, ref int settingVal)
        {
            return ParseConfigForSetting(configFn, settingName, setErr, ref settingVal);
        }

        /// <summary>
        /// settingName must already be upper case, because only the file's token is upper-cased
        /// before the comparison. settingVal is reset to 0 first and changes only on a match, so it
        /// reads 0 whenever false is returned. Lines with no second token, or whose value fails
        /// Util.ParseInt, are skipped.
        /// </summary>
        public bool ParseConfigForSetting(String fn, String settingName, bool setErr, ref int settingVal)
        {
            settingVal = 0;
            int val = 0;
            bool matchFnd = false;

            // When the file is missing and setErr is set, the error is reported, and the method
            // returns true only if ERR.RErr returns 0.
            if (!File.Exists(fn))
                return setErr ? (ERR.RErr(-105, "Can't open DSC compression config file: " + fn) == 0) : false;

            int j;
            String[] lines = FileIO.SplitFileByLine(fn);
            if (lines != null)
            {
                for (j = 0; j < lines.Length; j++)
                {
                    string[] tokens = FileIO.SplitLineIntoTokens(lines[j], true);
                    if ((tokens != null) && (tokens.Length > 0))
                    {
                        string cmd = tokens[0].Trim().ToUpper();
                        // A hit inside the included file counts as a match here, and any later
                        // line in this file can still override it.
                        if (cmd == "INCLUDE")
                        {
                            if (tokens.Length > 1)
                            {
                                // The nested call does not report its own missing setting; only
                                // the outer lookup reports it.
                                if (ParseConfigForSetting(tokens[1], settingName, false, ref val))
                                {
                                    settingVal = val;
                                    matchFnd = true;
                                }
                            }
                        }
                        else if (cmd == settingName)
                        {
                            if (tokens.Length > 1)
                            {
                                // For example, tokens "SLICE_HEIGHT" and "16", looked up as
                                // "SLICE_HEIGHT", give settingVal 16 and a match.
                                if (Util.ParseInt(tokens[1], ref val))
                                {
                                    settingVal = val;
                                    matchFnd = true;
                                }
                            }
                        }
                    }
                }
            }
            if (!matchFnd & setErr) ERR.RErr(-1, String.Format("Can't find setting ({0}) in DSC configuration file {1}", settingName, fn));
            return matchFnd;
        }

        /// <summary>
        /// Halves BITS_PER_PIXEL for native 4:2:2 or 4:2:0 using integer division, so a file value
        /// of 15 gives 7.
        /// </summary>
        public bool ParseConfigForTrueBitsPerPixel(ref int bpp)
        {
            if (!ParseConfigForSetting("BITS_PER_PIXEL", true, ref bpp)) return false;
            if (native422 || native420) bpp = bpp / 2;
            return true;
        }

        /// <summary>
        /// Runs before a stream's fields are assigned. Binary deserialization does not run field
        /// initializers, so without this, streams written before dscVersion12 and useRec709 existed
        /// would load both as false.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing]
        private void SetOptionalDefaults(System.Runtime.Serialization.StreamingContext context)
        {
            dscVersion12 = true;
            useRec709 = true;
        }

        /// <summary>
        /// An empty path fails the File.Exists check, so lookups through the single-argument
        /// overload fail until a path is set.
        /// </summary>
        public string configFn = "";
        public int sliceWidth = 0;
        public int sliceHeight = 8;
        public bool simple422 = false;
        public bool useYUVInput = false;
        public bool useBlockPrediction = true;
        /// <summary>
        /// VersionAdded records the stream version that introduced the field. A stream lacking the
        /// field leaves it at the value from SetOptionalDefaults or the type default.
        /// </summary>
        [System.Runtime.Serialization.OptionalField(VersionAdded = 3)]
        public bool dscVersion12 = true;
        [System.Runtime.Serialization.OptionalField(VersionAdded = 4)]
        public bool useRec709 = true;
        public string name;
        [System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
        public bool oneChunkPerPacket = false;
        [System.Runtime.Serialization.OptionalField(VersionAdded = 3)]
        public bool native422 = false;
        [System.Runtime.Serialization.OptionalField(VersionAdded = 3)]
        public bool native420 = false;
        [System.Runtime.Serialization.OptionalField(VersionAdded = 5)]
        public int pictureWidth = 0;
        [System.Runtime.Serialization.OptionalField(VersionAdded = 5)]
        public int pictureHeight = 0;
    }

}
