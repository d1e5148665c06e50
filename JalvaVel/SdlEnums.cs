using JalvaVel.LordaliaWCF.Enums;

namespace JalvaVel
{
    /// <summary>Older names of the applications and product type types that some screens compare with.</summary>
    public static class SdlEnums
    {
        public static class AppType
        {
            /// <summary>The touch-screen point of sale.</summary>
            public const ShAppTypes AppKubernet = ShAppTypes.POS;
        }
    }

    public static class ProductTypes
    {
        public static class ProductType
        {
            /// <summary>Categories of products sold over the counter.</summary>
            public const ProductTypeTypes FORECOURT = ProductTypeTypes.cPTypeProduct;
        }
    }

    public static class SDLGUICommonFunctionsGlobalCompanyWide
    {
        public static class ProductType
        {
            /// <summary>Categories of stock items that are used up by selling.</summary>
            public const ProductTypeTypes StockUsage = ProductTypeTypes.cPTypeProduct;
        }
    }
}
