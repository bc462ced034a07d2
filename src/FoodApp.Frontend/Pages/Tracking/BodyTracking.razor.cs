/*
 * Loads the user's body measures through the tracker hub, groups them by type, derives weight,
 * height and body-mass figures from the latest values, and plots weight since viewFrom in a line
 * chart. OnParametersSetAsync does nothing until the hub is connected; then it fetches data,
 * builds the chart configuration and fills it. LogMeasure sends a new measure, then fetches and
 * fills again. RefreshData replaces the shared measures dictionary, which the derived properties
 * and RefreshGraph read. RefreshGraph needs _config to be built first.
 */
using ChartJs.Blazor.Common;
using ChartJs.Blazor.Common.Axes;
using ChartJs.Blazor.Common.Axes.Ticks;
using ChartJs.Blazor.Common.Enums;
using ChartJs.Blazor.Common.Time;
using ChartJs.Blazor.LineChart;
using FoodApp.Frontend.Services;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Enums;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using NuGet.Packaging;
using System.Drawing;

namespace FoodApp.Frontend.Pages.Tracking
{
    [Route("/Tracker/")]
    public partial class BodyTracking
    {
        [Inject]
        private UserContext UserContext { get; set; }
        [CascadingParameter]
        private Hubs Hubs { get; set; }
       
        private BodyMeasureType type;
        private DateTime? date = DateTime.Now;

        private double value { get; set; }       

        private DateTime? viewFrom = DateTime.Now.AddDays(-180);

        private Dictionary<BodyMeasureType, List<BodyMeasure>> measures { get; set; } = new Dictionary<BodyMeasureType, List<BodyMeasure>>();

        private double heightInCm { get; set; }
        /// <summary>
        /// Returns the most recent weight, since each list is sorted by ascending date, or 0 when
        /// no weight has been recorded; the value is treated as pounds.
        /// </summary>
        private double LastWeightInLb
        {
            get
            {
                if (!measures.ContainsKey(BodyMeasureType.Weight))
                    return 0.0;
                return measures[BodyMeasureType.Weight].Last().MeasureValue;
            }
        }

        /// <summary>
        /// Converts at 0.45359237 kg per pound, so 150 lb becomes about 68.04 kg.
        /// </summary>
        private double LastWeightInKg => LastWeightInLb * 0.45359237;
        private double heightInM => heightInCm / 100;
        /// <summary>
        /// Weight in kg over height in m squared: 68.04 kg at 170 cm gives 68.04 / 2.89 ≈ 23.5.
        /// With no height recorded the double division gives infinity, or NaN when there is no
        /// weight either.
        /// </summary>
        private double imc => LastWeightInKg / (heightInM * heightInM);
        /// <summary>
        /// Weight that gives an index of 24 at the current height: 1.70 m gives 24 × 2.89 = 69.36
        /// kg.
        /// </summary>
        private double idealWeightInKg => 24 * heightInM * heightInM;
        private double idealWeightInLb => idealWeightInKg / 0.45359237;

        private LineConfig _config;
        protected override async Task OnParametersSetAsync()
        {
            // Leaves _config null while disconnected, so RefreshGraph is not reached before the
            // configuration exists.
            if (Hubs?.Tracker?.IsConnected != true)
                return;
            await RefreshData();

            _config = new LineConfig
            {
                Options = new LineOptions
                {
                    Responsive = true,
                    Title = new OptionsTitle
                    {
                        Display = false
                    },
                    Tooltips = new Tooltips
                    {
                        Mode = InteractionMode.Nearest,
                        Intersect = true
                    },
                    Hover = new Hover
                    {
                        Mode = InteractionMode.Nearest,
                        Intersect = true
                    },
                    Scales = new Scales
                    {
                        XAxes = new List<CartesianAxis>()
                        {
                            new TimeAxis()
                            {
                                ScaleLabel = new ScaleLabel()
                                {
                                    LabelString = "Date"
                                },

                                Time = new TimeOptions()
                                {
                                    TooltipFormat = "ll HH:mm"
                                }
                            }
                        },

                        YAxes = new List<CartesianAxis>
                        {
                            new LinearCartesianAxis
                            {
                                ScaleLabel = new ScaleLabel
                                {
                                    LabelString = "Value"
                                }
                            }
                        }
                    }
                }
            };

            RefreshGraph();
        }

        private void RefreshGraph()
        {
            
            // Returns before touching the chart when no weights exist, so any earlier data stays
            // on it.
            if (!measures.ContainsKey(BodyMeasureType.Weight))
                return;

            // Keeps only points dated on or after viewFrom; if viewFrom were null, the lifted
            // comparison would be false for every point.
            var toDisplay = measures[BodyMeasureType.Weight].Where(m => m.MeasureType == BodyMeasureType.Weight && m.Date >= viewFrom).ToList();

            _config.Data.Labels.Clear();
            // Labels use the ISO 8601 round-trip format, which the time axis can parse.
            _config.Data.Labels.AddRange(toDisplay.Select(m => m.Date.ToString("o")));

            IDataset dataset = new LineDataset<double>(
                   toDisplay.Select(m => m.MeasureValue))
            {
                Label = "Évolution du poids",
                BackgroundColor = ChartJs.Blazor.Util.ColorUtil.FromDrawingColor(Color.Blue),
                BorderColor = ChartJs.Blazor.Util.ColorUtil.FromDrawingColor(Color.DodgerBlue),
                Fill = FillingMode.Disabled
            };
            // Clears before adding, so the chart always holds a single weight series.
            _config.Data.Datasets.Clear();
            _config.Data.Datasets.Add(dataset);
        }

        private async Task LogMeasure()
        {
            // date.Value throws InvalidOperationException if no date is selected.
            var toLog = new BodyMeasure
            {
                MeasureValue = value,
                Date = date.Value,
                MeasureType = type
            };
            await Hubs.Tracker.AddBodyMeasure(UserContext, toLog);
            // Reloads everything from the hub instead of inserting locally, so ordering and the
            // derived height stay consistent.
            await RefreshData();
            RefreshGraph();
        }

        private async Task RefreshData()
        {
            var measures = await Hubs.Tracker.GetBodyMeasures(UserContext, null, null, null);
            // Grouping by type and sorting each group by date lets Last() give the newest value of
            // each type.
            this.measures = measures.GroupBy(m => m.MeasureType)
                                                         .ToDictionary(k => k.Key, v => v.OrderBy(m => m.Date).ToList());
            // Height is the latest Height measure, or 0 when none exists.
            heightInCm = this.measures.ContainsKey(BodyMeasureType.Height) ? this.measures[BodyMeasureType.Height].Last().MeasureValue : 0.0;
            // Asks Blazor to re-render, since the data arrives after an awaited hub call.
            StateHasChanged();
        }
    }
}
