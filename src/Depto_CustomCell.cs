using Xamarin.Forms;
using System.Timers;

namespace Sydanix
{
	/// <summary>
	/// Clase para personalizar la apariencia de una celda en un Listview
	/// </summary>
	public class Depto_CustomCell : ViewCell
	{
		/// <summary>
		/// Constructor que contiene el Diseño de los elemetnos de la ViewCell 
		/// </summary>
		public Depto_CustomCell()
		{
			StackLayout stackItem = new StackLayout ();//Layout principal
			StackLayout stackInfo = new StackLayout ();//Contenedor label de la descripción del depto
			StackLayout stackH = new StackLayout ();//Contenedor Label de ID de los Recibos y Saldo por Depto
            StackLayout stackLimitePago = new StackLayout (); //Contenedor Label de la Fecha Límite de Pago
            //Controles
            Label lblDescripcion =new Label(){ FontSize = 18, Margin = new Thickness (4, 0, 0, 0) };
			Label lblSaldo =new Label(){FontSize=16,Margin=new Thickness(4,0,4,0), TextColor = Color.FromHex("#555")};
			Label lblId =new Label(){FontSize=16,Margin=new Thickness(4,0,0,0),TextColor = Color.FromHex("#555")};
            Label lblFechaLimitePago = new Label() { FontSize = 16, Margin = new Thickness(4, 0, 0, 0), TextColor = Color.FromHex("#555") };

            lblDescripcion.SetBinding (Label.TextProperty,"Dpt_Concatenado");
			// The format string applies to the bound value, so it only takes effect if Dep_Saldo
			// is numeric. For example, 1234567.5 renders as "Saldo: 1,234,567.50", and zero
			// renders as "0.00" because of the trailing zeros.
			lblSaldo.SetBinding (Label.TextProperty,"Dep_Saldo",Xamarin.Forms.BindingMode.Default,null,"Saldo: {0:#,###,###,###,###,##0.00}");
			// "{0:0}" rounds any fractional value to a whole number.
			lblId.SetBinding (Label.TextProperty,"ID_Recibo",Xamarin.Forms.BindingMode.Default,null,"Último Recibo: {0:0}");
            // The "dd/MM/yyyy" format needs a DateTime value. If a string is bound instead, the
            // format is ignored and the text shows unchanged.
            lblFechaLimitePago.SetBinding(Label.TextProperty,"Rec_FechaLimitePago", Xamarin.Forms.BindingMode.Default, null, "Fecha Límite Pago: {0:dd/MM/yyyy}");
			//Estilo
			stackItem.BackgroundColor = Color.FromHex ("#eee");
			// The three column stacks sit side by side, so the order they are added in sets their
			// left-to-right order.
			stackItem.Orientation=StackOrientation.Horizontal;

			stackInfo.Orientation = StackOrientation.Vertical;

			stackH.Orientation = StackOrientation.Vertical;
            stackLimitePago.Orientation = StackOrientation.Vertical;

            //Saldo alineado al final
            lblSaldo.HorizontalOptions=LayoutOptions.EndAndExpand;

			lblDescripcion.TextColor=Color.FromHex("#000");
			//Descripción
			
			stackInfo.Children.Add (lblDescripcion);
			//IDySaldo
			stackH.Children.Add (lblId);
			stackH.Children.Add (lblSaldo);
            //LimitePago
            stackLimitePago.Children.Add(lblFechaLimitePago);


            //Principal
            stackItem.Children.Add(stackInfo);
			stackItem.Children.Add (stackH);
            stackItem.Children.Add(stackLimitePago);
            // The cell shows only what is assigned to View. Every child must be added before this
            // line.
            View=stackItem;


        }
	}
}
