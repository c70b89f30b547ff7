<?xml version="1.0" encoding="utf-8"?>
<!-- Liquidación de compra layout (04). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template match="/">
    <html>
      <head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /></head>
      <body>
        <h2><xsl:value-of select="//EmiRznSoc" /> - R.U.C. <xsl:value-of select="//EmiNumDoc" /></h2>
        <p>Liquidación de compra <xsl:value-of select="//ID_CE" /> - Fecha: <xsl:value-of select="//FEmision" /></p>
        <p>Vendedor: <xsl:value-of select="//RecRznSoc" /> - Documento: <xsl:value-of select="//RecNumDocu" /></p>
        <xsl:for-each select="//LINEA"><p><xsl:value-of select="LnCantidad" /> x <xsl:value-of select="LnDescrip" /></p></xsl:for-each>
        <p>Retención: <xsl:value-of select="//RIImporReten" /> - Total neto: <xsl:value-of select="//ImporTotNeto" /></p>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
