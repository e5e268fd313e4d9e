/*
 * Builds a starting theoretical variogram model from a SpatialContinuity summary. The Model enum
 * picks the implementation, and nugget, sill and range are seeded from the empirical semivariances
 * and the lag layout.
 */
using System;

namespace GeostatisticalLib.Classes
{
    /// <summary>
    /// Selects a theoretical model and sets its initial parameters.
    /// </summary>
    public class FitModel
    {
        public FitModel(SpatialContinuity spatial, Model initialModel)
        {
            this.SetTheoreticalModel = SelectModel(initialModel);            

            this.SetTheoreticalModel.C0 = 0;
            this.SetTheoreticalModel.C1 = spatial.SemivarianceStatistic.Max;
            // Range is a third of the total lag span. For example, 12 lags of 50 give 600 / 3 =
            // 200.
            this.SetTheoreticalModel.Range = (spatial.NumberOfLags * spatial.LagSize) / 3.0d;
        }

        public IKrigingModel SetTheoreticalModel { get; set; }
        
        private IKrigingModel SelectModel(Model value)
        {
            IKrigingModel model;
            
            switch (value)
            {
                case Model.Circular:
					model = new ModelCircular();
                    break;
                case Model.Exponential:
                    model = new ModelExponential();
                    break;
                case Model.Gaussian:
                    model = new ModelGaussian();
                    break;
                case Model.Linear:
                    model = new ModelLineal();
                    break;
                case Model.Spherical:
                    model = new ModelSpherical();
                    break;
                // Any enum value not listed falls back to the exponential model.
                default:
                    model = new ModelExponential();
                    break;
            }
            return model;
        }       

        /// <summary>
        /// Returns the model seeded in the constructor unchanged; no fitting happens here.
        /// </summary>
        public IKrigingModel BestParameterModel()
        {
            return this.SetTheoreticalModel;
        }
    }
}
