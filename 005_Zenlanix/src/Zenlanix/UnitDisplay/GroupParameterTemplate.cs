/*
 * Wraps another ParameterTemplate so its per-shot logic can be reused under a group's display
 * settings. The two-argument constructor captures the wrapped template's base ProduceDataInfo,
 * GetShotValue and ConvertValue as delegates. ProduceDataInfo then prefers the value path: it gets
 * the value, converts it, and builds a DataInfo with this group's DisplayInfo, parameter, lock
 * state and formatter.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// GroupParameterTemplate is a class that is inherited from ParameterTemplate class.
    /// </summary>
    public class GroupParameterTemplate : ParameterTemplate
    {
        /// <summary>
        /// Bound to the wrapped template's non-virtual base ProduceDataInfo, which builds a
        /// DataInfo without ConvertValue and without a display formatter.
        /// </summary>
        protected FunctionProduceDataInfo functionDataInfo;

        protected FunctionGetValue functionGetValue;
        protected FunctionConvert functionConvert;

        protected delegate DataInfo FunctionProduceDataInfo( PerformanceShot shot );

        protected delegate float FunctionConvert(float value);
        protected delegate (float value, bool isDataGood) FunctionGetValue(PerformanceShot shot);
        #region Constructors

        public GroupParameterTemplate( DisplayInfo displayInfo ) : base( displayInfo ) {}


        public GroupParameterTemplate(DisplayInfo displayInfo, ParameterTemplate template) : base(displayInfo)
        {
            functionDataInfo = template.ProduceDataInfo;

            // GetShotValue and ConvertValue are virtual, so these delegates reach the wrapped
            // template's overrides.
            functionGetValue = template.GetShotValue;
            functionConvert = template.ConvertValue;
        }

        #endregion Constructors
        #region Public Methods

        /// <summary>
        /// The base method is not virtual, so this one hides it: a caller holding the object as a
        /// ParameterTemplate gets the base version instead.
        /// </summary>
        public DataInfo ProduceDataInfo( PerformanceShot shot ) 
        {
            if(functionGetValue != null)
            {
                var shotValue = functionGetValue?.Invoke(shot);

                if (shotValue.HasValue)
                {
                    var (value, isDataGood) = shotValue.Value;
                    // ConvertValue runs on the value GetShotValue returned; the null-coalescing
                    // below only matters if no converter was captured.
                    var convertedValue = functionConvert?.Invoke(value);
                    
                    
                    return new DataInfo(DisplayInfo,
                        convertedValue ?? value,
                        _parameter,
                        _calculationType,
                        isDataGood,
                        IsLocked || IsRestricted,
                        GetDisplayValue
                        );
                }

            }

            // With the one-argument constructor no delegates exist, so this returns null.
            return functionDataInfo?.Invoke(shot);
        }

        /// <summary>
        /// Uses only the last shot of the list, and an empty list makes Last throw.
        /// </summary>
        public virtual DataInfo ProduceDataInfo( List<PerformanceShot> allShots )
        {
            return functionDataInfo?.Invoke( allShots.Last() );
        }

        #endregion
    }
}
