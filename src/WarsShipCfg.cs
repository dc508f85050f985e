namespace NFLCfg
{
    /// <summary>
    /// A ship class: its displacement limit and what armor weighs and costs.
    /// </summary>
    public class WarsShipCfg
    {
        public int ID;
        public string Name;
        public int maxDisplace;
        public int armorWeightBelt;
        public int armorWeightDeck;
        public int armorCostBelt;
        public int armorSellBelt;
        public int armorCostDeck;
        public int armorSellDeck;
        /// <summary>Top speed (world units per second), rudder turn at top speed (degrees per second)
        /// and gun range (km).</summary>
        public float maxSpeed;
        public float turnRate;
        public float gunRange;
        /// <summary>The battle camera's set-up for the ship: far band (cw_), near band (cb_), scope (zoom_).</summary>
        public float cw_forwardShift;
        public float cw_leftShift;
        public float cw_minDis;
        public float cw_minDisZoom;
        public float cw_maxDis;
        public float cw_maxDisZoom;
        public float cw_Height;
        public float cw_HeightZoom;
        public float cw_HeightAngleShift;
        public float cb_minDis;
        public float cb_maxDis;
        public float cb_forwardShift;
        public float cb_forwardMove;
        public float cb_leftShift;
        public float cb_UpMove;
        public float cb_HeightShift;
        public float zoom_MinHeight;
        public float zoom_MaxHeight;
        public float zoom_MinRadius;
        public float zoom_MaxRadius;
    }
}
