/*
 * Holds a gain table as a list of frequency rows, each row an InputLevel that wraps a list of
 * integer values, sized from a GainTableSize. The constructor fills every cell with 0. CopyFrom
 * and Clone copy values cell by cell across the region that both tables share.
 */
using System;
using System.Collections.Generic;

namespace Fusion
{
    public class GainTableSize
    {
        private int _input_level; // number of input level boxes in one Attribute object
        private int _frequence; // number of Attribute objects

        public int Input_Level
        {
            get { return _input_level; }
            set { _input_level = value; }
        }

        public int Frequence
        {
            get { return _frequence; }
            set { _frequence = value; }
        }

        public GainTableSize(int input_level_size, int frequence_size)
        {
            this._input_level = input_level_size;
            this._frequence = frequence_size;
        }
    }

    /// <summary>
    /// A struct holding a list reference: copies read out of Frequence share that list, so writing
    /// Frequence[i].inputLevel[j] changes the stored table, while default(InputLevel) has a null
    /// list.
    /// </summary>
    public struct InputLevel
    {
        private List<int> _inputLevel;

        public List<int> inputLevel
        {
            get { return _inputLevel; }
        }
        public InputLevel(int size)
        {
            List<int> inputLevel = new List<int>(size);
            for (int i = 0; i < size; i++)
            {
                inputLevel.Add(0);
            }
            this._inputLevel = inputLevel;
        }
    }

    /// <summary>
    /// Class for handling gain tables in Aloha chips
    /// </summary>
    public class GainTable : IGainTable, ICloneable
    {
        /// <summary>
        /// The size object given to the constructor is kept, not copied, so FrequenceSize and
        /// InputLevelSize show its current values even if it is changed after the rows were built.
        /// </summary>
        GainTableSize _gainTableSize;
        private List<InputLevel> _frequence;

        public List<InputLevel> Frequence
        {
            get { return _frequence; }
        }
        

        public int FrequenceSize
        {
            get { return _gainTableSize.Frequence; }
        }

        public int InputLevelSize
        {
            get { return _gainTableSize.Input_Level; }
        }

        public GainTable(GainTableSize tableSize)
        {
            _gainTableSize = tableSize;
            _frequence = new List<InputLevel>();
            for (int i = 0; i < tableSize.Frequence; i++)
            {
                _frequence.Add(new InputLevel(tableSize.Input_Level));
            }
        }
        #region ICloneable Members

        /// <summary>
        /// Copies only the overlap: rows up to the shorter row count and, in each row, cells up to
        /// the shorter width, so copying a 2x4 table into a 3x5 one changes rows 0 and 1, cells 0
        /// to 3; other must be a GainTable or the cast throws InvalidCastException.
        /// </summary>
        public void CopyFrom(IGainTable other)
        {
            for(int firstTableIndex = 0; firstTableIndex < this._frequence.Count &&
                    firstTableIndex < ((GainTable)other)._frequence.Count; firstTableIndex++)
            {
                for(int secondTableIndex = 0; secondTableIndex < this._frequence[firstTableIndex].inputLevel.Count &&
                    secondTableIndex < ((GainTable)other)._frequence[firstTableIndex].inputLevel.Count; secondTableIndex++)
                {
                    this.Frequence[firstTableIndex].inputLevel[secondTableIndex] =
                            ((GainTable)other).Frequence[firstTableIndex].inputLevel[secondTableIndex];
                }
            }
        }

        public object Clone()
        {
            // The clone gets new lists, so later edits to it do not reach this table.
            GainTable clone = new GainTable(new GainTableSize(_gainTableSize.Input_Level, _gainTableSize.Frequence));
            clone.CopyFrom(this);
            return clone;
        }

        #endregion
        /// <summary>
        /// Indices go straight to the list indexers, so out-of-range values throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void SetValue(int frequency_index, int input_level_index, int value)
        {
            this.Frequence[frequency_index].inputLevel[input_level_index] = value;
        }

        public int GetValue(int frequency_index, int input_level_index)
        {
            return this.Frequence[frequency_index].inputLevel[input_level_index];
        }
   }
}
