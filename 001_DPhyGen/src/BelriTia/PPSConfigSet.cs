/*
 * Holds a named set of four DSCConfig entries with a flag defaulting to true; every constructor
 * fills all slots, either with default entries, with entries built from X and Y, or with copies
 * made through DSCConfig's copy constructor.
 */
using System;

namespace BelriTia
{
    [Serializable]
    public class PPSConfigSet
    {
        public string m_name = "";
        public bool m_allCommon;
        public DSCConfig[] m_dscConfigs = new DSCConfig[4];

        public PPSConfigSet()
        {
            m_name = "";
            m_allCommon = true;
            for (int i = 0; i < m_dscConfigs.Length; i++)
            {
                m_dscConfigs[i] = new DSCConfig();
            }
        }

        public PPSConfigSet(int X, int Y)
        {
            m_name = "";
            m_allCommon = true;
            for (int i = 0; i < m_dscConfigs.Length; i++)
            {
                m_dscConfigs[i] = new DSCConfig(X, Y);
            }
        }

        public PPSConfigSet(PPSConfigSet configSet)
        {
            m_name = configSet.m_name;
            m_allCommon = configSet.m_allCommon;
            // Reads as many source entries as this array holds (four), so the source array must
            // have at least that many.
            for (int i = 0; i < m_dscConfigs.Length; i++)
            {
                m_dscConfigs[i] = new DSCConfig(configSet.m_dscConfigs[i]);
            }
        }
    }
}
