namespace DevExpress.XtraPrinting { internal static class Placeholder {} }
