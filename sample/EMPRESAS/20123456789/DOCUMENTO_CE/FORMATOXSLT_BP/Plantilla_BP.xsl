<?xml version="1.0" encoding="utf-8"?>
<!-- Boleta de pago layout ("-BP-" in the number). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template match="/">
    <html>
      <head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /></head>
      <body>
        <h2><xsl:value-of select="//EmiRznSoc" /> - R.U.C. <xsl:value-of select="//EmiNumDoc" /></h2>
        <p>Boleta de pago <xsl:value-of select="//ID_CE" /> - Fecha: <xsl:value-of select="//FEmision" /></p>
        <p>Trabajador: <xsl:value-of select="//RecRznSoc" /> - Documento: <xsl:value-of select="//RecNumDocu" /></p>
        <xsl:for-each select="//LINEA"><p><xsl:value-of select="LnDescrip" />: <xsl:value-of select="LnValVta" /></p></xsl:for-each>
        <p>Neto a pagar: <xsl:value-of select="//TotImporTotal" /></p>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
