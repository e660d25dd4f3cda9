// Stand-in for DLToolkit.Forms.Controls.FlowListView, which is not served here: a ListView that
// lays FlowItemsSource out in rows of FlowColumnCount cells made from FlowColumnTemplate, and runs
// FlowItemTappedCommand with the tapped item. FlowColumnExpand is accepted and not used.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public enum FlowColumnExpand
    {
        None,
        First,
        Last,
        Proportional,
        ProportionalFirst,
        ProportionalLast
    }

    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowItemsSourceProperty =
            BindableProperty.Create(nameof(FlowItemsSource), typeof(IEnumerable), typeof(FlowListView), null, propertyChanged: Reorganizar);

        public static readonly BindableProperty FlowColumnCountProperty =
            BindableProperty.Create(nameof(FlowColumnCount), typeof(int), typeof(FlowListView), 1, propertyChanged: Reorganizar);

        public static readonly BindableProperty FlowColumnTemplateProperty =
            BindableProperty.Create(nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView), null);

        public static readonly BindableProperty FlowItemTappedCommandProperty =
            BindableProperty.Create(nameof(FlowItemTappedCommand), typeof(ICommand), typeof(FlowListView), null);

        public static readonly BindableProperty FlowColumnExpandProperty =
            BindableProperty.Create(nameof(FlowColumnExpand), typeof(FlowColumnExpand), typeof(FlowListView), FlowColumnExpand.None);

        public IEnumerable FlowItemsSource
        {
            get => (IEnumerable)GetValue(FlowItemsSourceProperty);
            set => SetValue(FlowItemsSourceProperty, value);
        }

        public int FlowColumnCount
        {
            get => (int)GetValue(FlowColumnCountProperty);
            set => SetValue(FlowColumnCountProperty, value);
        }

        public DataTemplate FlowColumnTemplate
        {
            get => (DataTemplate)GetValue(FlowColumnTemplateProperty);
            set => SetValue(FlowColumnTemplateProperty, value);
        }

        public ICommand FlowItemTappedCommand
        {
            get => (ICommand)GetValue(FlowItemTappedCommandProperty);
            set => SetValue(FlowItemTappedCommandProperty, value);
        }

        public FlowColumnExpand FlowColumnExpand
        {
            get => (FlowColumnExpand)GetValue(FlowColumnExpandProperty);
            set => SetValue(FlowColumnExpandProperty, value);
        }

        public FlowListView()
        {
            ItemTemplate = new DataTemplate(CriarLinha);
        }

        static void Reorganizar(BindableObject bindable, object oldValue, object newValue)
        {
            var lista = (FlowListView)bindable;
            // Rows are rebuilt only when FlowItemsSource or FlowColumnCount is set, so adding to
            // or removing from the same collection later leaves the rows unchanged in this stub,
            // unlike DLToolkit's FlowListView, which follows a source that raises
            // CollectionChanged.
            var itens = lista.FlowItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var colunas = lista.FlowColumnCount < 1 ? 1 : lista.FlowColumnCount;

            lista.ItemsSource = Enumerable.Range(0, (itens.Count + colunas - 1) / colunas)
                .Select(i => itens.Skip(i * colunas).Take(colunas).ToList())
                .ToList();
        }

        /// <summary>
        /// Builds the row of one ItemsSource entry: a cell of FlowColumnTemplate for each of its
        /// items, each tap running FlowItemTappedCommand with that item.
        /// </summary>
        ViewCell CriarLinha()
        {
            var linha = new Grid();
            linha.BindingContextChanged += (s, e) =>
            {
                linha.Children.Clear();
                linha.ColumnDefinitions.Clear();
                if (!(linha.BindingContext is IList itens))
                    return;

                for (var coluna = 0; coluna < FlowColumnCount; coluna++)
                    linha.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                for (var coluna = 0; coluna < itens.Count; coluna++)
                {
                    var item = itens[coluna];
                    var celula = (View)FlowColumnTemplate.CreateContent();
                    celula.BindingContext = item;
                    celula.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => FlowItemTappedCommand?.Execute(item))
                    });
                    linha.Children.Add(celula, coluna, 0);
                }
            };
            return new ViewCell { View = linha };
        }
    }
}
